/*
 * Shows a mixed set of entities (Entidade) and links (Ligacao) in a Syncfusion grid, renders the
 * selected rows' attributes in a rich-text viewer, and sends the selection on to other tools. The
 * constructor wraps each item in ObjetoSaidaDeDados, binds that collection to dtDados, and wires
 * the routed commands; the ribbon tab is built later, in Loaded. Most send handlers split
 * dtDados.SelectedItems by type and warn when nothing is selected. They then either push the items
 * into JanelaChamadora, when it is the matching tool window, and close with DialogResult true, or
 * open a new tool window. Closing the window runs Dispose, which detaches the grid and empties the
 * lists.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using _solrezo.Caseboard.BLL;
    using _solrezo.Caseboard.Entities;
    using Syncfusion.UI.Xaml.Grid;
    using Syncfusion.UI.Xaml.ScrollAxis;
    using Syncfusion.Windows.Shared;
    using Syncfusion.Data;
    using System.Data;
    using _solrezo.Languages;
    using _solrezo.UTILS;
    using _solrezo.Caseboard.SEC;

    public partial class SaidaDeDados : ChromelessWindow, IDisposable
    {
        #region Atributos

        private List<Entidade> _entidades = null;
        private List<Ligacao> _ligacoes = null;
        /// <summary>
        /// Public so the opener can read them after a modal close. btnMapa and btnPadroesTemporais
        /// fill them from the current selection before setting DialogResult true.
        /// </summary>
        public List<Entidade> _entidadesRetorno = null;
        public List<Ligacao> _ligacoesRetorno = null;
        /// <summary>
        /// Set by the constructor from its ferramenta argument. It decides which extra grid column
        /// is unhidden and which map layer name is used. It also decides whether the map and
        /// temporal-patterns commands return to the opener or open a new window. It is passed on to
        /// Checkin and to the delete calls.
        /// </summary>
        private Ferramenta FerramentaAberta = 0;
        /// <summary>
        /// Filled once by PreencherAbasERibbons during Loaded and handed to UCRibbonAreaAbas.
        /// Nothing else in this class reads it.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        #region Comandos

        /// <summary>
        /// These commands are static, so every instance shares the same objects. Each window
        /// attaches its own handlers through CarregarEventosRoteados, and the ribbon buttons built
        /// in PreencherAbasERibbons raise them.
        /// </summary>
        public static RoutedCommand btnAnaliseDeVinculos = new RoutedCommand();
        public static RoutedCommand btnMapa = new RoutedCommand();
        public static RoutedCommand btnGrafico = new RoutedCommand();
        public static RoutedCommand btnPadroesTemporais = new RoutedCommand();
        public static RoutedCommand btnConjunto = new RoutedCommand();
        public static RoutedCommand btnExcel = new RoutedCommand();
        public static RoutedCommand btnOperacaoTelefonica = new RoutedCommand();
        public static RoutedCommand btnCheckin = new RoutedCommand();
        public static RoutedCommand btnCheckinBT = new RoutedCommand();
        public static RoutedCommand btnCheckinColab = new RoutedCommand();
        public static RoutedCommand btnSelecionarTudo = new RoutedCommand();
        public static RoutedCommand btnSelecionarEntidades = new RoutedCommand();
        public static RoutedCommand btnSelecionarLigacoes = new RoutedCommand();
        public static RoutedCommand btnExcluirDadosDoBanco = new RoutedCommand();

        #endregion

        #region Personalizações

        /// <summary>
        /// Wrapper over Window.Title, so setting it changes the visible caption at once.
        /// </summary>
        public string TituloJanela
        {
            get { return base.Title; }
            set { base.Title = value; }
        }

        /// <summary>
        /// Holds a key into Application.Current.Resources, not an image. It is looked up in
        /// ChromelessWindow_Loaded.
        /// </summary>
        public string IconeJanela { get; set; }

        /// <summary>
        /// Same kind of resource key as IconeJanela; Loaded resolves it to the background image of
        /// the ribbon header.
        /// </summary>
        public string Topo { get; set; }

        /// <summary>
        /// Taken from the "CorSaidaDeDados" application resource in the constructor. It is reused
        /// for the window, the status bar and the ribbon area.
        /// </summary>
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed from CorJanela on every read through ImagemHelper.EscurecerCor, so it follows
        /// any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }

        //Dados da janela chamadora
        private Object JanelaChamadora { get; set; }


        // Objetos
        private ObservableCollection<ObjetoSaidaDeDados> _objetos;
        /// <summary>
        /// This is the same instance the constructor gives to dtDados.ItemsSource. Assigning a new
        /// collection here only replaces the field and does not rebind the grid.
        /// </summary>
        public ObservableCollection<ObjetoSaidaDeDados> Objetos
        {
            get
            {
                return _objetos;
            }
            set
            {
                _objetos = value;
            }
        }
        /// <summary>
        /// Wrapper list built in the constructor: all entities first, then all links. The
        /// ObservableCollection constructor copies it into _objetos, so later removals from
        /// _objetos leave this list unchanged.
        /// </summary>
        private List<ObjetoSaidaDeDados> _objetosSaidaDeDados = new List<ObjetoSaidaDeDados>();
        //--------------------------------------------------

        // Objetos Selecionados
        private ObservableCollection<Object> _objetosSelecionados;
        public ObservableCollection<Object> ObjetosSelecionados
        {
            get
            {
                return _objetosSelecionados;
            }
            set
            {
                _objetosSelecionados = value;
            }
        }
        //--------------------------------------------------

        #endregion

        #endregion

        #region Builds and Funções

        public SaidaDeDados(List<Entidade> entidades, List<Ligacao> ligacoes, Ferramenta ferramenta, Object janelaChamadora = null)
        {
            // Must run first, because every later line uses controls (dtDados, sbStatusBar) that
            // it creates.
            InitializeComponent();
            CarregarEventosRoteados();
            JanelaChamadora = janelaChamadora;

            // The custom controller is installed before ItemsSource is set, so it handles
            // selection from the first row onwards.
            dtDados.SelectionController = new SaidaDeDados.GridSelectionControllerExt(dtDados);
            // Subscribing here means every grouping the user adds later gets GroupObjetoConverter
            // attached; see GroupColumnDescriptions_CollectionChanged.
            dtDados.GroupColumnDescriptions.CollectionChanged += GroupColumnDescriptions_CollectionChanged;
            FerramentaAberta = ferramenta;
            // ForEach is called directly on the arguments, so both lists must be non-null. Empty
            // lists are fine and give an empty grid.
            entidades.ForEach(ent =>
            {                
                _objetosSaidaDeDados.Add(new ObjetoSaidaDeDados{Objeto = ent});
            });

            ligacoes.ForEach(lig =>
            {
                _objetosSaidaDeDados.Add(new ObjetoSaidaDeDados { Objeto = lig });
            });

            // The grid is bound to this observable copy, so removing wrappers from it (as the
            // delete command does) updates the rows shown.
            _objetos = new ObservableCollection<ObjetoSaidaDeDados>(_objetosSaidaDeDados);            
            dtDados.ItemsSource= _objetos;
            TituloJanela = Lang.Label("Saida_de_Dados");
            IconeJanela = "ImportarDados";
            Topo = "Topo_Saida_de_Dados";
            // The as-cast yields null if the resource is not a SolidColorBrush. In that case the
            // background and status bar get a null brush.
            CorJanela = Application.Current.Resources["CorSaidaDeDados"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            // ferramenta holds one value, so at most one of these three extra columns is unhidden.
            // For example, EnriquecimentoDeDados shows "Fonte" and leaves "Tag" and
            // "FonteBaseDeDados" as they were.
            if (ferramenta == Ferramenta.EnriquecimentoDeDados)
            {
                dtDados.Columns["Fonte"].IsHidden = false;
            }

            if (ferramenta == Ferramenta.PesquisaPontuada)
            {
                dtDados.Columns["Tag"].IsHidden = false;
            }

            if (ferramenta == Ferramenta.PesquisaVisual)
            {
                dtDados.Columns["FonteBaseDeDados"].IsHidden = false;
            }
        }

        #region Eventos Roteados

        /// <summary>
        /// Binds every static command to this window's handler. Without a binding a ribbon button
        /// has no handler to run in this window.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnAnaliseDeVinculos, btnAnaliseDeVinculos_Executed));
            CommandBindings.Add(new CommandBinding(btnMapa, btnMapa_Executed));
            CommandBindings.Add(new CommandBinding(btnGrafico, btnGrafico_Executed));
            CommandBindings.Add(new CommandBinding(btnPadroesTemporais, btnPadroesTemporais_Executed));
            CommandBindings.Add(new CommandBinding(btnConjunto, btnConjunto_Executed));
            CommandBindings.Add(new CommandBinding(btnExcel, btnExcel_Executed));

            CommandBindings.Add(new CommandBinding(btnOperacaoTelefonica, btnOperacaoTelefonica_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckin, btnCheckin_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckinBT, btnCheckinBT_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckinColab, btnCheckinColab_Executed));

            CommandBindings.Add(new CommandBinding(btnSelecionarTudo, btnSelecionarTudo_Executed));
            CommandBindings.Add(new CommandBinding(btnSelecionarEntidades, btnSelecionarEntidades_Executed));
            CommandBindings.Add(new CommandBinding(btnSelecionarLigacoes, btnSelecionarLigacoes_Executed));

            // This binding is added for every user, even though the ribbon only shows its button
            // to administrators (see PreencherAbasERibbons).
            CommandBindings.Add(new CommandBinding(btnExcluirDadosDoBanco, btnExcluirDadosDoBanco_Executed));
        }

        #endregion

        /// <summary>
        /// Builds the one ribbon tab, grouped by separators: send-to tools, export, check-in
        /// targets, selection helpers and, optionally, the delete button. It appends to abas, so it
        /// must run only once per window; a second call would add a duplicate tab.
        /// </summary>
        private void PreencherAbasERibbons()
        {

            Aba abaFormatacoes = new Aba("", false, true, "");

            //-------------------------------------------------
            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "AnaliseDeVinculos_Cor",
                Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnAnaliseDeVinculos);
            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Mapa_Cor",
                Lang.Label("Enviar_para"), Lang.Label("Mapa"), btnMapa);
            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Grafico_Cor",
                Lang.Label("Enviar_para"), Lang.Label("Graficos"), btnGrafico);
            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "PadroesTemporais_Cor",
                Lang.Label("Enviar_para"), Lang.Label("Padroes_Temporais_ML"), btnPadroesTemporais);
            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Conjuntos_Cor",
                Lang.Label("Enviar_para"), Lang.Label("Conjuntos"), btnConjunto);
            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Operacoes_Telefonicas_cor",
                Lang.Label("Enviar_para"), Lang.Label("operacao_telefonica"), btnOperacaoTelefonica);

            BotaoRibbonHelper.CriarSeparador(abaFormatacoes);

            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Exportar_Excel", Lang.Label("Exportar"),
                Lang.Label("Exportar"), btnExcel);

            BotaoRibbonHelper.CriarSeparador(abaFormatacoes);

            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Checkin",
                Lang.Label("Checkin"), Lang.Label("Banco_Caseboard_ML"), btnCheckin);

            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Checkin_Banco_Temporario",
                Lang.Label("Checkin"), Lang.Label("Banco_Temporario_ML"), btnCheckinBT);

            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Checkin_Colab",
                Lang.Label("Checkin"), Lang.Label("Banco_Colab_ML"), btnCheckinColab);

            BotaoRibbonHelper.CriarSeparador(abaFormatacoes);

            // The trailing true is passed only for the three selection buttons; what that flag
            // does is handled inside BotaoRibbonHelper.
            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Selecionar_Todos",
                Lang.Label("Selecionar"), Lang.Label("Selecionar_Tudo"), btnSelecionarTudo, true);

            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Selecionar_Entidades",
                Lang.Label("Selecionar"), Lang.Label("Selecionar_Entidades"), btnSelecionarEntidades, true);

            BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Selecionar_Ligacoes",
                Lang.Label("Selecionar"), Lang.Label("Selecionar_Ligacoes"), btnSelecionarLigacoes, true);

            BotaoRibbonHelper.CriarSeparador(abaFormatacoes);

            //Excluir dados do Banco ativo do BIUsuario.logado
            if (App.UsuarioLogado != null && App.UsuarioLogado.Administrador &&
                !(JanelaChamadora is PesquisaVisual || JanelaChamadora is PesquisaVisualPontuada))
            {
                BotaoRibbonHelper.CriarBotao(abaFormatacoes, "Banco_Excluir_Dados_Selecionados",
                    Lang.Label("Excluir_Dados_do_Banco"), Lang.Label("Excluir_Selecionados_Mini"),
                    btnExcluirDadosDoBanco);

            }

            // The tab is stored only after all buttons are in place, because Loaded passes abas
            // straight to UCRibbonAreaAbas.
            abas.Add(abaFormatacoes);
        }

        /// <summary>
        /// Picks the viewer content from the selection size. One row shows that item's attributes,
        /// several rows show per-model counts, and none clears the viewer. inserirDadosVazios comes
        /// from cbMostrarVazios and only matters in the single-item case.
        /// </summary>
        private void VisualizarDadoSelecionado(bool? inserirDadosVazios)
        {
            // A null SelectedItems leaves the viewer as it was instead of clearing it.
            if (dtDados.SelectedItems == null) return;

            if (dtDados.SelectedItems.Count == 1)
            {
                // Grid rows are always ObjetoSaidaDeDados wrappers, since the constructor builds
                // nothing else. If the wrapped object is neither an Entidade nor a Ligacao,
                // nothing is rendered and the old text stays.
                if ((dtDados.SelectedItems[0] as ObjetoSaidaDeDados).Objeto is Entidade)
                {
                    VisualizarDadosDoItem((dtDados.SelectedItems[0] as ObjetoSaidaDeDados).Objeto as Entidade, inserirDadosVazios);
                }
                else if ((dtDados.SelectedItems[0] as ObjetoSaidaDeDados).Objeto is Ligacao)
                {
                    VisualizarDadosDoItem((dtDados.SelectedItems[0] as ObjetoSaidaDeDados).Objeto as Ligacao, inserirDadosVazios);
                }
            }
            else if (dtDados.SelectedItems.Count > 1)
            {
                // With two or more rows, individual attributes are replaced by a count per model
                // display name.
                VisualizarDadosAgrupados();
            }
            else
            {
                // Selecting all and setting the selection text to empty wipes the whole
                // FlowDocument. The same idiom is used wherever the viewer is reset.
                rtbVisualizadorDados.SelectAll();
                rtbVisualizadorDados.Selection.Text = "";
            }
        }

        /// <summary>
        /// Renders one paragraph per visible attribute into the viewer. Model-specific attributes
        /// come first, then the default attributes shared by every entity or link. Values come from
        /// the item's JSON attributes with masking applied and are returned as strings.
        /// </summary>
        private void VisualizarDadosDoItem(object itemSelecionado, bool? inserirDadosVazios = false)
        {
            List<AtributoModelo> atributos = new List<AtributoModelo>();
            List<AtributoModelo> atributosPadroes = new List<AtributoModelo>();
            // Starts as an empty JObject so that the variable is never null before the type check
            // chooses the real source.
            Newtonsoft.Json.Linq.JObject jattr = new();

            if (itemSelecionado is Entidade)
            {
                // Attribute definitions are resolved from App.Modelo by the model name of the
                // item's EntidadeModelo. The list therefore depends on which model the item
                // belongs to.
                atributos = EntidadeModeloHelper.GetAtributos(App.Modelo, (itemSelecionado as Entidade).EntidadeModelo.Nome);
                atributosPadroes = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel).ToList();
                jattr = (itemSelecionado as Entidade).GetJAtributos();
            }
            else if (itemSelecionado is Ligacao)
            {
                atributos = LigacaoModeloHelper.GetAtributos(App.Modelo, (itemSelecionado as Ligacao).LigacaoModelo.Nome);
                atributosPadroes = AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel).ToList();
                jattr = (itemSelecionado as Ligacao).GetJAtributos();
            }
            else return;

            // The viewer is cleared only after the attribute source is known, just before new
            // paragraphs are added.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";
            
            // One parameter object is reused for every attribute; only AtributoModelo changes in
            // each pass, while masking and string output stay on.
            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros();
            parametros.AplicarMascara = true;
            parametros.RetornarComoString = true;

            foreach (AtributoModelo atr in atributos.Where(atr => atr.Visivel))
            {
                string valor = string.Empty;

                parametros.AtributoModelo = atr;
                // The null-conditional makes a missing value a null string, which the
                // IsNullOrEmpty checks below treat like an empty one.
                valor = AtributoHelper.GetValorAtributo(jattr, parametros)?.ToString();

                 // Binary, photo and file attributes never print their raw content. A non-empty
                 // value becomes the localized "Preenchido" label, and an empty one stays empty,
                 // so it is hidden or greyed like any other blank.
                 if (atr.Tipo == TipoDeDado.Binario || atr.Tipo == TipoDeDado.FotoIdentificacao
                        || atr.Tipo == TipoDeDado.Arquivo)
                   {
                        if (!string.IsNullOrEmpty(valor))
                        {
                              valor = Lang.Label("Preenchido");
                        }
                   }

                // Each attribute is one compact paragraph: the bold display name and ": ",
                // followed by the value when there is one.
                var atributo = new Paragraph { LineHeight = 7 };
                atributo.Inlines.Add(new Bold(new Run(atr.NomeExibicao + ": ")));

                // Filled values are always shown. Blanks appear only when inserirDadosVazios is
                // exactly true; null and false both hide them.
                if (!string.IsNullOrEmpty(valor))
                {
                    atributo.Inlines.Add(new Run(valor));
                    rtbVisualizadorDados.Document.Blocks.Add(atributo);
                }
                else if (inserirDadosVazios == true)
                {                    
                    // A blank attribute shows only its bold label, in dark gray, so it stands
                    // apart from filled ones.
                    atributo.Foreground = Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(atributo);
                }
            }


            // Default attributes are appended after the model attributes. They skip the
            // binary/file substitution above and print whatever string the helper returns.
            foreach (AtributoModelo atr in atributosPadroes.Where(atr => atr.Visivel))
            {
                string valor = string.Empty;
                parametros.AtributoModelo = atr;
                valor = AtributoHelper.GetValorAtributo(jattr, parametros)?.ToString();
                

                var atributo = new Paragraph { LineHeight = 7 };
                atributo.Inlines.Add(new Bold(new Run(atr.NomeExibicao + ": ")));

                if (!string.IsNullOrEmpty(valor))
                {
                    atributo.Inlines.Add(new Run(valor));
                    rtbVisualizadorDados.Document.Blocks.Add(atributo);
                }
                else if (inserirDadosVazios == true)
                {
                    atributo.Foreground = Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(atributo);
                }
            }
        }

        /// <summary>
        /// Summarises a multi-row selection. Selected entities are grouped by their model's display
        /// name and counted, then links are handled the same way. For example, three entities of
        /// model A, two of model B and one link of model C give: an entities header, "A: 3", "B:
        /// 2", a links header, "C: 1".
        /// </summary>
        private void VisualizarDadosAgrupados()
        {
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            // The flag makes the section header appear once, before the first group. A selection
            // with no entities therefore produces no entity header at all.
            bool FlagPrimeiroRegistro = true;
            foreach (var gru in (from ent in (from ent in dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto)
                                              select ent).OfType<Entidade>()
                                 group ent by ent.EntidadeModelo.NomeExibicao into gru select new
                                 {
                                     Nome = gru.Key,
                                     Quantidade = gru.Count()
                                 }))
            {
                if (FlagPrimeiroRegistro == true)
                {
                    var resumo = new Paragraph { LineHeight = 7 };
                    resumo.Inlines.Add(new Bold(new Run(Lang.Label("Entidades_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(resumo);
                }

                var atributo = new Paragraph { LineHeight = 7 };
                atributo.Inlines.Add(new Run(gru.Nome + ": " + gru.Quantidade.ToString()));
                rtbVisualizadorDados.Document.Blocks.Add(atributo);
                FlagPrimeiroRegistro = false;
            }

            // Reset so the link section gets its own header, independent of whether any entity
            // group was written.
            FlagPrimeiroRegistro = true;
            foreach (var gru in (from lig in (from lig in dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto)
                         select lig).OfType<Ligacao>()
                    group lig by lig.LigacaoModelo.NomeExibicao into gru
                    select new
                    {
                        Nome = gru.Key,
                        Quantidade = gru.Count()
                    }))
            {
                if (FlagPrimeiroRegistro == true)
                {
                    var resumo = new Paragraph { LineHeight = 7 };
                    resumo.Inlines.Add(new Bold(new Run(Lang.Label("Ligacoes_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(resumo);
                }

                var atributo = new Paragraph { LineHeight = 7 };
                atributo.Inlines.Add(new Run(gru.Nome + ": " + gru.Quantidade.ToString()));
                rtbVisualizadorDados.Document.Blocks.Add(atributo);
                FlagPrimeiroRegistro = false;
            }

        }

        /// <summary>
        /// Walks a group tree depth-first. Subgroups are visited before a group's own records. Each
        /// group with a Source adds its records to itens and its key text to
        /// parametros.GruposSelecionados. A group that has both subgroups and a Source contributes
        /// at both levels.
        /// </summary>
        private void GetLinhasDoGrupo(List<Group> grupos, List<object> itens, SelectionParameters parametros)
        {
            foreach (var grupo in grupos)
            {
                if (grupo.Groups != null)
                {
                    GetLinhasDoGrupo(grupo.Groups, itens, parametros);
                }

                if (grupo.Source != null)
                {
                    itens.AddRange(grupo.Source);
                    // Keys are stored as text and are not deduplicated, so equal keys at different
                    // levels appear more than once.
                    parametros.GruposSelecionados.Add(grupo.Key.ToString());
                }
            }
        }
        /// <summary>
        /// Deletes from the database, one call per item, every selected entity and then every link
        /// that has IdBanco &gt; 0. Items never checked in (IdBanco 0 or less) are skipped. It runs
        /// on a worker thread through Task.Run in btnExcluirDadosDoBanco_Executed.
        /// </summary>
        private void ExcluirObjetosDoBancoDeDados(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            try
            {
                // An exception stops the loops. Items already deleted stay deleted, and the rest
                // are not attempted; the exception reaches the awaiting handler.
                foreach (Entidade entidadeConectada in entidades.Where(ent => ent.IdBanco > 0))
                {
                    EntidadeBO.Excluir(entidadeConectada.IdBanco.ToString(), App.UsuarioLogado, FerramentaAberta,
                        App.IPMaquina, App.DBHelpers,false);
                }

                foreach (Ligacao ligacaoConectada in ligacoes.Where(ent => ent.IdBanco > 0))
                {
                    LigacaoBO.Excluir(ligacaoConectada.IdBanco.ToString(), App.UsuarioLogado, FerramentaAberta,
                        App.IPMaquina, App.DBHelpers,false);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The finally block closes the Analise connection whenever it is still open, after
                // success or failure.
                if (App.DBHelpers[TipoConexao.Analise].ConexaoStatus == ConnectionState.Open)
                {
                    App.DBHelpers[TipoConexao.Analise].ConexaoFechar();
                }
            }
        }

        #endregion

        #region Eventos

        #region Janela

        /// <summary>
        /// The ribbon is built here instead of in the constructor, so IconeJanela, Topo, CorJanela
        /// and JanelaChamadora are already set. The admin check in PreencherAbasERibbons depends on
        /// JanelaChamadora.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If this throws, the error is shown and borderTopo keeps its previous child, so
                // the window opens without its ribbon.
                PreencherAbasERibbons();

                //Preencher Abas-------------
                UCRibbonAreaAbas ucAreaAbas = new UCRibbonAreaAbas(abas);

                ucAreaAbas.CorJanela = CorJanela;
                // Both lookups use the resource keys set in the constructor; a key that is missing
                // or has the wrong type gives a null image.
                ucAreaAbas.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                ucAreaAbas.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;
                borderTopo.Child = ucAreaAbas;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Eventos Roteados

        /// <summary>
        /// Sends the selection to link analysis. When opened from an AnaliseDeVinculos window, the
        /// items go into that window's board and this window closes. Otherwise a new
        /// AnaliseDeVinculos window is opened and this one stays open.
        /// </summary>
        private void btnAnaliseDeVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // When the licence check fails the handler just returns; this method shows no
                // message of its own.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos)) return;
                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                // Rows are split by the type of the wrapped object, keeping selection order. Each
                // list is built by its own pass over SelectedItems.
                List<Entidade> entidades = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList();
                List<Ligacao> ligacoes = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList();

                // Both lists empty means no usable row was selected, for example an empty
                // selection.
                if (!entidades.Any() && !ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                //Verifica se deve ser aberta uma janela nova ou se deve adicionar no board existente
                if (JanelaChamadora != null && JanelaChamadora is AnaliseDeVinculos)
                {
                    AnaliseDeVinculos janelaAnalise = JanelaChamadora as AnaliseDeVinculos;
                    // The opener's board receives the items and is told its collection changed.
                    // Setting DialogResult is only valid when this window was opened with
                    // ShowDialog; otherwise WPF throws and the catch shows the message.
                    janelaAnalise.Board.InserirDados(entidades, ligacoes);
                    janelaAnalise.ColecaoDeItensAlterada();
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    new AnaliseDeVinculos(entidades, ligacoes).Show();

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Telephone operations need database ids, so check-in may happen first. Any entity without
        /// IdBanco, or any link whose own id or either endpoint's id is 0, triggers a modal
        /// Checkin. The checked-in items then replace the selection before the result is sent to
        /// the opener or to a new OperacaoTelefonicaMain.
        /// </summary>
        private void btnOperacaoTelefonica_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.OperacoesTelefonicas)) return;
                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                List<Entidade> entidades = (from ent in dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto)
                        select ent).OfType<Entidade>()
                    .ToList();

                List<Ligacao> ligacoes = (from ent in dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto)
                        select ent).OfType<Ligacao>()
                    .ToList();

                if (!entidades.Any() && !ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                //Verifica se tem itens sem ID do banco----
                if (entidades.Any(ent => ent.IdBanco == 0) || ligacoes.Any(lig => lig.IdBanco == 0 || lig.EntidadeA.IdBanco == 0 || lig.EntidadeB.IdBanco == 0))
                {
                    var janelaCheckin = new Checkin(entidades, ligacoes, Ferramenta.OperacoesTelefonicas);
                    janelaCheckin.ShowDialog();

                    // After check-in, if no entity and no link in the Checkin window's collections
                    // has a nonzero IdBanco, nothing usable is left and the command stops with a
                    // warning.
                    if (!janelaCheckin._entidadesCheckin.Any(ent => ent.Entidade.IdBanco != 0)
                        && !janelaCheckin._ligacaoCheckin.Any(lig => lig.Ligacao.IdBanco != 0))
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                        return;
                    }

                    //Completa a lista com os elementos para abrir na próxima ferramenta
                    entidades = janelaCheckin._entidadesCheckin.Select(ent => ent.Entidade).ToList();
                    // The lists are replaced wholesale by the Checkin window's items, so any item
                    // still at IdBanco 0 is passed on as well.
                    ligacoes = janelaCheckin._ligacaoCheckin.Select(lig => lig.Ligacao).ToList();
                }
                //----------------------------------------
                         
                if (JanelaChamadora != null && JanelaChamadora is OperacaoTelefonicaMain)
                {
                    (JanelaChamadora as OperacaoTelefonicaMain).InserirDados(entidades, ligacoes, false);
                    // When reusing the opener, its InserirDados is called with false and this
                    // window closes as a dialog.
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    OperacaoTelefonicaMain janelaTelefonica = new OperacaoTelefonicaMain(entidades, ligacoes);

                    // The new window asks which operation to run. If the user declines, it is
                    // dropped without being shown and no data is inserted.
                    if (!janelaTelefonica.EscolhaUmaOperacao())
                    {
                        return;
                    }
                    
                    janelaTelefonica.InserirDados(entidades, ligacoes, false);
                    janelaTelefonica.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the selection to the map. If the opener is a MapaMain, the data goes into a new
        /// layer named after FerramentaAberta. Otherwise the items are stored in the return lists
        /// and either handed back (when the tool is Mapa) or shown in a new MapaMain.
        /// </summary>
        private async void btnMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa)) return;
                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                List<Entidade> Entidades = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList();
                List<Ligacao> Ligacoes = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList();

                if (!Entidades.Any() && !Ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                //Verifica se deve ser aberta uma janela nova ou se deve adicionar no board existente
                if (JanelaChamadora != null && JanelaChamadora is MapaMain)
                {
                    string nomeCamada = string.Empty;
                    // The layer name depends on the tool that opened this window. For example,
                    // Importador gives the "Camada_de_Importacao" label, and any tool not listed
                    // gives "Nova_Camada".
                    switch (FerramentaAberta)
                    {
                        case Ferramenta.PesquisaVisual:
                            nomeCamada = Lang.Label("Camada_de_Pesquisa_Visual");
                            break;
                        case Ferramenta.PesquisaPontuada:
                            nomeCamada = Lang.Label("Camada_de_Pesquisa_Pontuada");
                            break;
                        case Ferramenta.Conjuntos:
                            nomeCamada = Lang.Label("Camada_de_Conjunto");
                            break;
                        case Ferramenta.Importador:
                            nomeCamada = Lang.Label("Camada_de_Importacao");
                            break;
                        case Ferramenta.PesquisaRapida:
                            nomeCamada = Lang.Label("Camada_de_Pesquisa_Rapida");
                            break;
                        case Ferramenta.EnriquecimentoDeDados:
                            nomeCamada = Lang.Label("Camada_de_Enriquecimento_de_Dados");
                            break;
                        case Ferramenta.PesquisaWebServices:
                            nomeCamada = Lang.Label("Camada_de_Pesquisa_Web_Service");
                            break;
                        default: 
                            nomeCamada = Lang.Label("Nova_Camada");
                            break;
                    }

                    MapaMain janelaMapa = JanelaChamadora as MapaMain;
                    // The dialog is closed before the map loads, so the user returns to the map at
                    // once. The loading then runs on a thread-pool thread; an exception from it is
                    // still caught below and shown, after the window has closed.
                    DialogResult = true;
                    this.Close();
                    await Task.Run(() => janelaMapa.CarregarDadosRecebidosDeOutraFerramenta(Entidades, Ligacoes, nomeCamada));
                }
                else
                {
                    _entidadesRetorno = new List<Entidade>();
                    _ligacoesRetorno = new List<Ligacao>();
                    _entidadesRetorno.AddRange(Entidades);
                    _ligacoesRetorno.AddRange(Ligacoes);

                    // Opened from the map tool but not with a MapaMain opener: the return lists
                    // carry the data back, and the opener reads _entidadesRetorno and
                    // _ligacoesRetorno once DialogResult is true.
                    if (FerramentaAberta == Ferramenta.Mapa)
                    {
                        //Retorna os dados para a janela do mapa Caseboard
                        this.DialogResult = true;
                        this.Close();
                    }
                    else
                    {
                        // Any other tool opens a new map window with the return lists; this window
                        // stays open.
                        new MapaMain(null, _entidadesRetorno, _ligacoesRetorno, "").Show();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the selection to charts. A GraficoMain opener receives the items and this dialog
        /// closes; otherwise a new GraficoMain is filled before it is shown.
        /// </summary>
        private void btnGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico)) return;

                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                List<Entidade> Entidades = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList();
                List<Ligacao> Ligacoes = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList();

                if (!Entidades.Any() && !Ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                //Verifica se deve ser aberta uma janela nova ou se deve adicionar no board existente
                if (JanelaChamadora != null && JanelaChamadora is GraficoMain)
                {
                    (JanelaChamadora as GraficoMain).InserirDados(Entidades, Ligacoes);
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    GraficoMain janelaGrafico = new GraficoMain();
                    janelaGrafico.InserirDados(Entidades, Ligacoes);
                    janelaGrafico.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the selection to temporal patterns. The return lists are always filled. When the
        /// tool is PadroesTemporais they go back to the opener through DialogResult; otherwise a
        /// new PadroesTemporais window is opened with them.
        /// </summary>
        private void btnPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais)) return;

                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                List<Entidade> Entidades = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList();
                List<Ligacao> Ligacoes = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList();

                if (!Entidades.Any() && !Ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                _entidadesRetorno = new List<Entidade>();
                _ligacoesRetorno = new List<Ligacao>();
                // These lists are rebuilt from the selection with the same filter as Entidades and
                // Ligacoes above, so they hold the same items.
                _entidadesRetorno.AddRange(dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList().ToList());
                _ligacoesRetorno.AddRange(dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList().ToList());

                if (FerramentaAberta == Ferramenta.PadroesTemporais)
                {
                    //Retorna os dados para a janela de padrões temporais
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    new PadroesTemporais(_entidadesRetorno, _ligacoesRetorno).Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds the selection to a set, which needs database ids. The loop keeps asking what to do
        /// with items lacking IdBanco. Closing the dialog or choosing "ignore" ends it; choosing
        /// check-in runs Checkin and tests again. Items still without an id are then dropped, and
        /// AdicionarDadosNoConjunto is shown modally with what remains.
        /// </summary>
        private void btnConjunto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos)) return;

                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                List<Entidade> entidades = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList();
                List<Ligacao> ligacoes = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList();

                if (!entidades.Any() && !ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                // Pending items are those whose IdBanco is exactly 0. They are tracked apart from
                // the full lists so they can be removed later.
                var entidadesCheckin = entidades.Where(ent => ent.IdBanco == 0).ToList();
                var ligacoesCheckin = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

                var temDadosSemCheckin = (entidadesCheckin.Any() || ligacoesCheckin.Any());

                while (temDadosSemCheckin)
                {
                    var janelaOpcoesDeCheckin = new OpcoesDeCheckinOjetosSemIdBanco();

                    var result = janelaOpcoesDeCheckin.ShowDialog();

                    // Only an explicit false result ends the loop. A null or true result with
                    // neither option checked shows the dialog again.
                    if(result == false) 
                    {
                        temDadosSemCheckin = false;
                        continue;
                    }

                    if(janelaOpcoesDeCheckin.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                    {
                        temDadosSemCheckin = false;
                    }
                    else if (janelaOpcoesDeCheckin.rbRealizarCheckin.IsChecked == true)
                    {
                        // If the user is not logged in, the whole command stops here and no set
                        // window is opened.
                        if (!App.VerificaSeUsuarioEstaLogado()) return;

                        // Check-in runs with Ferramenta.Importador and this window as owner, so it
                        // stays modal over this window.
                        var janelaCheckin = new Checkin(entidadesCheckin, ligacoesCheckin, Ferramenta.Importador);
                        janelaCheckin.Owner = this;
                        janelaCheckin.ShowDialog();

                        ligacoesCheckin = janelaCheckin._ligacaoCheckin.Select(lig=> lig.Ligacao).ToList();

                        foreach (var ligacaoOriginal in ligacoes)
                        {
                            // Links are matched to checked-in links by HashDiscriminadores. A link
                            // with no match keeps its old IdBanco through the ?? fallback.
                            ligacaoOriginal.IdBanco = ligacoesCheckin.FirstOrDefault(lig => lig.HashDiscriminadores == ligacaoOriginal.HashDiscriminadores)?.IdBanco ?? ligacaoOriginal.IdBanco;
                        }
                        
                        // Pending lists are rebuilt from the original objects. An entity leaves
                        // the list only if its own IdBanco changed, because only link ids are
                        // copied back above.
                        entidadesCheckin = entidades.Where(ent => ent.IdBanco == 0).ToList();
                        ligacoesCheckin = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

                        // If anything is still pending, the options dialog opens again. For
                        // example, two links with one still at 0 after check-in ask once more.
                        temDadosSemCheckin = (entidadesCheckin.Any() || ligacoesCheckin.Any());                    
                    }                
                }

                //Removendo os itens sem CheckIn que já foram removidos
                foreach (var itemSemCheckin in entidadesCheckin)
                {
                    // Whatever is still pending after the loop (ignored, or never checked in) is
                    // removed. For example, five entities with two ignored leave three for the
                    // set.
                    entidades.Remove(itemSemCheckin);
                }
                foreach (var itemSemCheckin in ligacoesCheckin)
                {
                    ligacoes.Remove(itemSemCheckin);
                }

                //E atualiza a lista com os itens sem IDs criados
                var resultado = new AdicionarDadosNoConjunto(entidades, ligacoes).ShowDialog();

                if(resultado == true)
                {
                    CbMessageBox.Show(Lang.Message("Conjunto_criado_com_sucesso"), MessageBoxImagem.Happy);
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Exports the selected entities and links to Excel. Unlike the other commands, it has no
        /// licence check and no empty-selection warning, so an empty selection is passed to
        /// ExcelHelper as two empty lists.
        /// </summary>
        private void btnExcel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                ExcelHelper.ExportarEntidadesELigacoes(dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList(),
                    dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checks the selection into the main database. It needs a logged-in user and opens Checkin
        /// non-modally with FerramentaAberta. No ids are copied back to the grid items afterwards.
        /// </summary>
        private void btnCheckin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // inserir no banco caseboard
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                List<Entidade> entidades = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList();
                List<Ligacao> ligacoes = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList();

                if (!entidades.Any() && !ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                new Checkin(entidades, ligacoes, FerramentaAberta).Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checks the selection into the temporary database, subject to the BancoTemporario
        /// licence. Checkin is shown modally so that its results can be read straight after it
        /// closes.
        /// </summary>
        private void btnCheckinBT_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoTemporario)) return;
                if (dtDados.SelectedItems == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }
                                            
                List<Entidade> entidades = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList();
                List<Ligacao> ligacoes = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList();

                if (!entidades.Any() && !ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                var janelaCheckin = new Checkin(entidades, ligacoes, FerramentaAberta, null, true);
                janelaCheckin.Owner = this;
                janelaCheckin.ShowDialog();


                // Each original link is matched by HashDiscriminadores to a checked-in link and
                // gets its IdBanco. This assumes every original link has a match in
                // _ligacaoCheckin.
                foreach (var ligacaoOriginal in ligacoes)
                {
                    ligacaoOriginal.IdBanco = janelaCheckin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacaoOriginal.HashDiscriminadores).Ligacao.IdBanco;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCheckinColab_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        /// <summary>
        /// The three selection commands differ only in the SelecionarEntidades and
        /// SelecionarLigacoes flags. Each clears the selection, puts its SelectionParameters into
        /// dtDados.Tag before calling SelectRows, and then redraws the viewer from the new
        /// selection.
        /// </summary>
        private void btnSelecionarTudo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                dtDados.ClearSelections(false);

                //PARAMETROS DO GRID
                var parametros = new SelectionParameters
                {
                    SelecionarEntidades = true,
                    SelecionarLigacoes = true,
                    GruposSelecionados = new List<string>()
                };

                // The parameters travel in the grid's Tag, so they must be set before the
                // SelectRows call that follows.
                dtDados.Tag = parametros;
                dtDados.SelectRows(-1000, -1000);

                // The viewer is redrawn explicitly with the current checkbox state, so it matches
                // the new selection.
                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionarEntidades_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same sequence as btnSelecionarTudo_Executed, with links excluded.
                dtDados.ClearSelections(false);

                //PARAMETROS DO GRID
                var parametros = new SelectionParameters
                {
                    SelecionarEntidades = true,
                    SelecionarLigacoes = false,
                    GruposSelecionados = new List<string>()
                };

                dtDados.Tag = parametros;
                dtDados.SelectRows(-1000, -1000);

                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionarLigacoes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same sequence as btnSelecionarTudo_Executed, with entities excluded.
                dtDados.ClearSelections(false);

                //PARAMETROS DO GRID
                var parametros = new SelectionParameters
                {
                    SelecionarEntidades = false,
                    SelecionarLigacoes = true,
                    GruposSelecionados = new List<string>()
                };

                dtDados.Tag = parametros;
                dtDados.SelectRows(-1000, -1000);

                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Deletes the selected items from the database after confirmation. A progress bar is shown
        /// while the deletion runs on a worker thread. Afterwards, every selected wrapper is
        /// removed from the grid, including those that had no IdBanco and so were never deleted.
        /// </summary>
        private async void btnExcluirDadosDoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var Entidades = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Entidade>().ToList();
                var Ligacoes = dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().Select(ent => ent.Objeto).OfType<Ligacao>().ToList();

                if (!Entidades.Any() && !Ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Por_favor_selecione_os_itens_que_deseja_remover"), MessageBoxImagem.Aviso);
                    return;
                }

                // Only a Cancel result stops here; any other result from the confirmation box goes
                // ahead with the deletion.
                if (CbMessageBox.Show(Lang.Message("Exclusao_de_Itens_banco"), Lang.Label("Conjuntos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) ==
                    MessageBoxResult.Cancel)
                {
                    return;
                }

                //Progresso - Copiando
                ucProgressBar.progressBar.Progress = 75;
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.SetLabel(Lang.Message("Excluindo_os_itens_selecionados_do_Banco_de_Inteligencia_TP"));
                ucProgressBar.Visibility = Visibility.Visible;

                // Awaiting keeps the UI responsive and returns to the UI thread, so the grid is
                // changed only after every delete call has finished.
                await Task.Run(() => ExcluirObjetosDoBancoDeDados(Entidades, Ligacoes));

                // The selection is copied with ToList first, because removing rows from the bound
                // collection changes SelectedItems while it is being walked.
                foreach (var item in dtDados.SelectedItems.OfType<ObjetoSaidaDeDados>().ToList())
                {
                    _objetos.Remove(item);                    
                }

                dtDados.ItemsSource = _objetos;

                //Progresso - Copiado
                ucProgressBar.progressBar.Progress = 100;
                ucProgressBar.progressBar.IsIndeterminate = false;
                ucProgressBar.Visibility = Visibility.Collapsed;

                CbMessageBox.Show(Lang.Message("Item_excluidos_com_sucesso"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region GridDados

        /// <summary>
        /// Every change of the grid selection redraws the viewer with the current "show empty"
        /// setting.
        /// </summary>
        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Redraws the viewer so that blank attributes appear as soon as the box is checked.
        /// </summary>
        private void cbMostrarVazios_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// evento para converter a descrição dos itens de grupo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupColumnDescriptions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (sender is GroupColumnDescriptions)
                {
                    foreach (GroupColumnDescription description in (GroupColumnDescriptions)sender)
                    {
                        description.Converter = new GroupObjetoConverter();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Context-menu selection for group rows. For each selected row that is a group, the
        /// records and keys of its subgroups (via GetLinhasDoGrupo) and of the group itself are
        /// gathered. Non-group rows are skipped. Both type flags are false, so the choice reaches
        /// the grid only through GruposSelecionados in dtDados.Tag.
        /// </summary>
        private void MenuContextoSelecionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectionParameters parametros = new SelectionParameters();
                parametros.SelecionarEntidades = false;
                parametros.SelecionarLigacoes = false;
                parametros.GruposSelecionados = new List<string>();
                List<object> itens = new List<object>();
                foreach (GridRowInfo item in dtDados.SelectionController.SelectedRows)
                {
                    if (item.NodeEntry.IsGroups)
                    {
                        // Group rows are expected to be VirtualGroup nodes; the as-cast gives null
                        // for any other group node type, and the next line would then throw into
                        // the catch.
                        var row = item.NodeEntry as VirtualGroup;

                        if (row.Groups != null)
                        {
                            GetLinhasDoGrupo(row.Groups, itens, parametros);
                        }

                        if (row.Source != null)
                        {
                            itens.AddRange(row.Source);
                            parametros.GruposSelecionados.Add(row.Key.ToString());
                        }
                    }
                }
                dtDados.Tag = parametros;
                dtDados.SelectRows(-1000, -1000);

                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        /// <summary>
        /// Closing releases the grid and lists through Dispose and then forces a garbage
        /// collection.
        /// </summary>
        private void ChromelessWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                Dispose(true);
                GC.Collect();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Guard that makes Dispose run its work only once; later calls, such as Dispose() after
        /// Closed, do nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Does the same cleanup whatever the value of disposing. After it runs, dtDados is null,
        /// so grid handlers must not run again on this window.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The grid is detached before the collections are cleared, so the Clear on
                // _objetos below is no longer reflected in the grid's rows.
                dtDados.ItemsSource = null;
                dtDados = null;
                rtbVisualizadorDados.SelectAll();
                rtbVisualizadorDados.Selection.Text = "";

                // Each list is emptied before its reference is dropped. Callers that still hold
                // one of these lists (for example through Objetos) see it empty.
                if (_entidades != null)
                {
                    _entidades.Clear();
                }
                _entidades = null;

                if (_ligacoes != null)
                {
                    _ligacoes.Clear();
                }
                _ligacoes = null;

                if (_objetosSaidaDeDados != null)
                {
                    _objetosSaidaDeDados.Clear();
                }
                _objetosSaidaDeDados = null;

                if (_objetos != null)
                {
                    _objetos.Clear();
                }
                _objetos = null;

                if (_objetosSelecionados != null)
                {
                    _objetosSelecionados.Clear();
                }
                _objetosSelecionados = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point, also used by callers of IDisposable; it runs the same cleanup as
        /// closing the window.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Selection controller installed on dtDados by the constructor; it derives from
        /// Syncfusion's GridSelectionController.
        /// </summary>
        public class GridSelectionControllerExt : GridSelectionController
        {
            public GridSelectionControllerExt(SfDataGrid dataGrid) : base(dataGrid)
            {
            }

            private void RefreshSelectedIndex()
            {
                this.DataGrid.SelectedIndex = this.SelectedRows.Count > 0
                    ? GridIndexResolver.ResolveToRecordIndex(this.DataGrid, this.SelectedRows[0].RowIndex)
                    : -1;
                this.DataGrid.SelectedItem = this.DataGrid.SelectedItems.Count > 0 ? this.DataGrid.SelectedItems[0] : null;
            }

            /// <summary>
            /// Pointer handling is passed unchanged to the base controller, so clicks select rows
            /// as they would in a stock SfDataGrid.
            /// </summary>
            public override void HandlePointerOperations(GridPointerEventArgs args, RowColumnIndex rowColumnIndex)
            {
                base.HandlePointerOperations(args, rowColumnIndex);
            }

            private void CheckGroup(Group group)
            {
                if (group != null)
                {
                    if (group.Groups == null && group.IsExpanded)
                    {
                        var startRowIndex = this.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(group);
                        var resolvedStartRow = GridIndexResolver.ResolveToRowIndex(DataGrid, startRowIndex);
                        int recordEntry = 0;

                        foreach (RecordEntry item in group.Records)
                        {
                            recordEntry = this.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(item);

                        }

                        var resolvedEndRow = GridIndexResolver.ResolveToRowIndex(DataGrid, recordEntry);

                        DataGrid.SelectionController.SelectRows(resolvedStartRow, resolvedEndRow);
                    }
                    else if (group.IsExpanded)
                    {
                        foreach (var item in group.Groups)
                        {
                            CheckGroup(item);

                            var startRowIndex = this.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(group);
                            var resolvedStartRow = GridIndexResolver.ResolveToRowIndex(DataGrid, startRowIndex);


                            var endRowIndex = this.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(item);
                            var resolvedEndRow = GridIndexResolver.ResolveToRowIndex(DataGrid, endRowIndex);

                            DataGrid.SelectionController.SelectRows(resolvedStartRow, resolvedEndRow);
                        }
                    }
                }
            }

        }
    }
}
