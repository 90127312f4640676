/*
 * A window for building and running a visual search. Search conditions are attached to entities
 * drawn on a board. ExecutarPesquisa queries the enabled data sources one after another, gathers
 * their entities and links into shared lists, and stores the distinct results in
 * EntidadesDistintas and LigacoesDistintas. ConcluirPesquisa then reads those results and opens
 * them in a SaidaDeDados dialog. Both constructors wire the same board events, commands and
 * colours. One may open an existing search file; the other seeds the board with one entity and an
 * "in list" condition on a text file. The data-source tree lists the Caseboard base, plus
 * integrated bases and temporary databases when the licence allows them.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SelectionMode = System.Windows.Controls.SelectionMode;
using Application = System.Windows.Application;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisual : ChromelessWindow
    {
        #region Propriedades

        /// <summary>
        /// Only a renamed accessor for the window's Title, so setting it changes the caption
        /// directly.
        /// </summary>
        public string TituloJanela
        {
            get => Title;
            set => Title = value;
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        /// <summary>
        /// When it is non-null at construction, the first constructor calls Abrir() to load it into
        /// the window.
        /// </summary>
        public ArquivoCaseboard ArquivoPesquisaVisual = null;
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows later changes to the window
        /// colour.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);
        public List<Entidade> EntidadesDistintas { get; set; }
        public List<Ligacao> LigacoesDistintas { get; set; }
        /// <summary>
        /// Set only by the first constructor. When present, a confirmed output dialog closes this
        /// search window as well.
        /// </summary>
        private object JanelaChamadora { get; set; }
        /// <summary>
        /// ConcluirPesquisa sets this to true right before calling Close.
        /// </summary>
        public bool FecharSemPerguntar { get; set; }
        /// <summary>
        /// Kept from PreencherAbasERibbons so the search and cancel buttons can be swapped while a
        /// search runs.
        /// </summary>
        private UCRibbonButton ucBotaoPesquisar { get; set; }
        private UCRibbonButton ucBotaoCancelarPesquisa { get; set; }
        private List<Aba> abas = new List<Aba>() { };
        /// <summary>
        /// Reset to false at the start of every ExecutarPesquisa. If it is true when no data came
        /// back, the "no results" message is not shown.
        /// </summary>
        private bool ErroNaPesquisa;

        private readonly BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Holds every search condition. The grid shows only those that are neither counting nor
        /// set conditions.
        /// </summary>
        private ObservableCollection<PesquisaVisualCondicao> Condicoes = new ObservableCollection<PesquisaVisualCondicao>();
        public List<string> IdTipoDadoPesquisadoParaRemover = new List<string> { "PK" };
        #endregion

        #region Construtor
        /// <summary>
        /// InitializeComponent must run first, because Board, sbStatusBar and the command objects
        /// are created by the XAML. Abrir is called last, so the file loads into a window whose
        /// events and colours are already set.
        /// </summary>
        public PesquisaVisual(ArquivoCaseboard arquivoPesquisa = null, object janelaChamadora = null)
        {
            InitializeComponent();
            CarregarEventosRoteados();

            // Guarda a janela chamadora
            this.JanelaChamadora = janelaChamadora;

            this.Board.EntidadeVisualMouseDoubleClick += this.BoardVirtual_OnEntidadeVisualMouseDoubleClick;
            this.Board.EntidadeVisualMouseRightButtonDown += BoardVirtual_OnEntidadeVisualMouseRightButtonDown;
            this.Board.LigacaoVisualMouseDoubleClick += BoardVirtual_OnLigacaoVisualouseDoubleClick;
            this.Board.LigacaoVisualMouseRightButtonDown += BoardVirtual_LigacaoVisualMouseRightButtonDown;
            this.Board.EntidadeVisualDrop += BoardVirtual_OnEntidadeVisualDrop;
            this.Board.LigacaoVisualDrop += BoardVirtual_OnLigacaoVisualDrop;
            this.Board.ZoomChange += BoardVirtual_ZoomChange;

            TituloJanela = Lang.Label("Pesquisa_Visual");
            IconeJanela = "PesquisaVisual";
            Topo = "Topo_Pesquisa_Visual";

            this.CorJanela = Application.Current.Resources["CorPesquisaVisual"] as SolidColorBrush;
            this.Background = CorJanela;

            this.sbStatusBar.Background = CorJanela;

            this.ArquivoPesquisaVisual = arquivoPesquisa;
            if (this.ArquivoPesquisaVisual != null)
            {
                Abrir();
            }
        }

        /// <summary>
        /// Opens the window already filled with a search on a text file. No caller window is stored
        /// here, so ConcluirPesquisa never closes this window on its own.
        /// </summary>
        public PesquisaVisual(EntidadeModelo entidadeModelo, AtributoModelo atributoModelo, string caminhoDoTxt)
        {
            InitializeComponent();

            CarregarEventosRoteados();

            this.Board.EntidadeVisualMouseDoubleClick += this.BoardVirtual_OnEntidadeVisualMouseDoubleClick;
            this.Board.EntidadeVisualMouseRightButtonDown += BoardVirtual_OnEntidadeVisualMouseRightButtonDown;
            this.Board.LigacaoVisualMouseDoubleClick += BoardVirtual_OnLigacaoVisualouseDoubleClick;
            this.Board.LigacaoVisualMouseRightButtonDown += BoardVirtual_LigacaoVisualMouseRightButtonDown;
            this.Board.EntidadeVisualDrop += BoardVirtual_OnEntidadeVisualDrop;
            this.Board.LigacaoVisualDrop += BoardVirtual_OnLigacaoVisualDrop;
            this.Board.ZoomChange += BoardVirtual_ZoomChange;

            TituloJanela = Lang.Label("Pesquisa_Visual");
            IconeJanela = "PesquisaVisual";
            Topo = "Topo_Pesquisa_Visual";

            this.CorJanela = Application.Current.Resources["CorPesquisaVisual"] as SolidColorBrush;
            this.Background = CorJanela;

            this.sbStatusBar.Background = CorJanela;

            // Runs after the board events are wired, so the entity it inserts behaves like any
            // other board entity.
            InserirDadosDePesquisaExploradorDeArquivos(entidadeModelo, atributoModelo, caminhoDoTxt);

            
        }


        /// <summary>
        /// Builds a one-entity search. The entity from entidadeModelo gets the "is in list"
        /// condition on atributoModelo, with the text file path as its value. The model must have
        /// at least one icon, because Icones[0] is used.
        /// </summary>
        private void InserirDadosDePesquisaExploradorDeArquivos(EntidadeModelo entidadeModelo, AtributoModelo atributoModelo, string caminhoDoTxt)
        {
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);
            var entidadeVisual = new EntidadeVisual(entidade, new Point(0, 0));

            // Both IDs are fixed at 1 because this entity is the only one on the board.
            entidadeVisual.Entidade.IDAux = 1;
            entidadeVisual.Entidade.IdBanco = 1;
            // The label takes two lines, for example "Person 1" followed by the localized "search
            // output: yes" line.
            entidadeVisual.Entidade.EtiquetaPersonalizada = entidadeVisual.Entidade.EntidadeModelo.NomeExibicao + " " + entidadeVisual.Entidade.IDAux + "\n" + Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Sim");
            entidadeVisual.InserirEtiqueta();
            entidadeVisual.IniciarVisual();
            entidadeVisual.Desenhar();

            // Returns the attribute list both with and without primary keys; the condition needs
            // both to offer its attribute choices.
            var (atributosDistintosComPk, atributosDistintos) = AtributoHelper.PreencherListaDeAtributosDoObjeto(entidade, true);
            var condicao = new PesquisaVisualCondicao(atributosDistintosComPk, atributosDistintos);
            condicao.Atributo = atributoModelo;
            condicao.Objeto = entidade;
            // The operator is stored as the localized label text, so it is compared in the user's
            // language.
            condicao.Operador = Lang.Label("Esta_na_lista");
            condicao.Valor1 = caminhoDoTxt;

            Condicoes.Add(condicao);
            // Called after the condition is added to Condicoes, so the entity's label can reflect
            // it.
            AtualizarEtiquetaEntidade(entidadeVisual);

            this.Board.Editado = true;
            // Clearing ItemsSource first forces the grid to rebind. The filtered Where sequence
            // does not raise change notifications, so this reassignment is how the grid picks up
            // new conditions.
            this.dgVisualizarCondicoes.ItemsSource = null;
            this.dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoContagem && con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto);
            // After the insert, the board remeasures, repositions its objects and recomputes its
            // scroll area, so the new entity at (0,0) is placed and reachable.
            this.Board.InserirLote(new List<EntidadeVisual>() { entidadeVisual }, null, false);
            this.Board.BoardVisual.InvalidateMeasure();
            this.Board.CalcularPosicaoDoBoardVisualEReposicionaObjetos(false);
            this.Board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        #endregion

        #region Eventos
        /// <summary>
        /// Binds each ribbon command to its handler. Keyboard shortcuts are added only for new
        /// (Ctrl+N), open (Ctrl+O), save (Ctrl+S), save as (F12) and delete selection (Delete).
        /// Searching and cancelling have no shortcut.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnNovaPesquisa, btnNovaPesquisa_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAbrir, btnAbrir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvar, btnSalvar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvarComo, btnSalvarComo_Executed));
            this.CommandBindings.Add(new CommandBinding(btnPesquisarComoTabela, btnPesquisarComoTabela_Executed));
            this.CommandBindings.Add(new CommandBinding(btnPesquisar, btnPesquisar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnCancelarPesquisa, btnCancelarPesquisa_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExcluirSelecionados, btnExcluirSelecionados_Executed));

            // Atalhos de teclado para os comandos
            btnNovaPesquisa.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            btnAbrir.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
            btnSalvar.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
            btnSalvarComo.InputGestures.Add(new KeyGesture(Key.F12));
            btnExcluirSelecionados.InputGestures.Add(new KeyGesture(Key.Delete));
        }

        #endregion

        #region Métodos
        /// <summary>
        /// Builds a single ribbon tab with file, save and search groups, split by separators. Each
        /// call appends another tab to abas.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            var abaCor = new Aba("", false, true);
            _ = BotaoRibbonHelper.CriarBotao(abaCor, "PesquisaVisual_Nova", Lang.Label("Nova"), Lang.Label("Nova_Pesquisa"), btnNovaPesquisa);
            BotaoRibbonHelper.CriarSeparador(abaCor);

            _ = BotaoRibbonHelper.CriarBotao(abaCor, "PesquisaVisual_Abrir", Lang.Label("Pesquisa_Visual"), Lang.Label("Abrir"), btnAbrir);
            _ = BotaoRibbonHelper.CriarBotao(abaCor, "Salvar_Importacao", Lang.Label("Pesquisa_Visual"), Lang.Label("Salvar"), btnSalvar);
            _ = BotaoRibbonHelper.CriarBotao(abaCor, "Salvar_Como_Importacao", Lang.Label("Pesquisa_Visual"), Lang.Label("Salvar_como"), btnSalvarComo);
            BotaoRibbonHelper.CriarSeparador(abaCor);

            ucBotaoPesquisar = BotaoRibbonHelper.CriarBotao(abaCor, "PesquisaVisual_Pesquisar", Lang.Label("Pesquisar"), Lang.Label("Pesquisar"), btnPesquisar) as UCRibbonButton;
            ucBotaoCancelarPesquisa = BotaoRibbonHelper.CriarBotao(abaCor, "Cancelar_WorkFlow", Lang.Label("Pesquisar"), Lang.Label("Cancelar"), btnCancelarPesquisa) as UCRibbonButton;
            // The cancel button starts hidden; only one of search or cancel is meant to be visible
            // at a time.
            ucBotaoCancelarPesquisa.Visibility = Visibility.Collapsed;
            abas.Add(abaCor);
        }

        
        /// <summary>
        /// Passed to App.InicializarTokenDeCancelamento as the callback for a cancelled search. It
        /// restores the search button, hides the progress bar and tells the user.
        /// </summary>
        private void CancelarPesquisa()
        {
            MostrarBotaoPesquisa();
            ucProgressBar.Visibility = Visibility.Collapsed;

            CbMessageBox.Show(Lang.Message("Pesquisa_cancelada"), MessageBoxImagem.Sorry);
        }

        /// <summary>
        /// Relies on EntidadesDistintas and LigacoesDistintas being non-null. ExecutarPesquisa
        /// assigns both on every path, including errors and cancellation. The dialog opens only
        /// when at least one entity or link was found.
        /// </summary>
        private void ConcluirPesquisa()
        {
            MostrarBotaoPesquisa();
            ucProgressBar.Visibility = Visibility.Collapsed;
            App.VerificaCancelamentoDeTarefa();

            if (EntidadesDistintas.Any() || LigacoesDistintas.Any())
            {
                Window saidaDeDados = new SaidaDeDados(EntidadesDistintas, LigacoesDistintas, Ferramenta.PesquisaVisual, JanelaChamadora)
                {
                    Owner = this
                };
                var result = saidaDeDados.ShowDialog();

                // Only when the search was opened from another window and the output dialog
                // returns true, this window closes without the usual prompt.
                if (JanelaChamadora != null)
                {
                    if (result == true)
                    {
                        FecharSemPerguntar = true;
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// Queries the data sources in a fixed order: Caseboard base, integrated bases, temporary
        /// databases, then Colab. Cancellation is checked between each step. UI updates go through
        /// Dispatcher.Invoke, so this code can run off the UI thread.
        /// </summary>
        private void ExecutarPesquisa()
        {
            try
            {
                App.InicializarTokenDeCancelamento(CancelarPesquisa);

                List<Entidade> listaEntidades = new List<Entidade>();
                List<Ligacao> listaLigacoes = new List<Ligacao>();
                ErroNaPesquisa = false;

                if (App.PesquisarBaseCaseboard)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ucProgressBar.SetLabel(Lang.Message("Pesquisando_nas_bases_de_inteligencia"));
                    }));

                    // The Caseboard base replaces the lists instead of appending to them, so it
                    // must stay the first source queried.
                    var (listaEntidadesBaseCaseboard, listaLigacoesBaseCaseboard) = PesquisarBancoCaseboard();
                    listaEntidades = listaEntidadesBaseCaseboard;
                    listaLigacoes = listaLigacoesBaseCaseboard;
                }

                App.VerificaCancelamentoDeTarefa();
                if (App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BasesIntegradas, false))
                {
                    // The later sources receive the same list instances and add their results to
                    // them.
                    PesquisarBasesIntegradas(listaEntidades, listaLigacoes, false, null);
                }

                App.VerificaCancelamentoDeTarefa();
                if (App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoTemporario, false))
                {
                    PesquisarBancosTemporarios(listaEntidades, listaLigacoes);
                }

                App.VerificaCancelamentoDeTarefa();
                if (App.PesquisarBaseColab)
                {
                    PesquisarBancoColab(listaEntidades, listaLigacoes);
                }

                App.VerificaCancelamentoDeTarefa();
                if (listaEntidades.Any() || listaLigacoes.Any())
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ucProgressBar.SetLabel(Lang.Message("Preparando_dados_para_saida"));
                    }));

                    // Entities are deduplicated together with the links, which the entity step
                    // also receives.
                    EntidadesDistintas = RetornarEntidadesDistintas(listaEntidades, listaLigacoes);
                    LigacoesDistintas = RetornarLigacoesDistintas(listaLigacoes);

                    if (App.PesquisarBaseColab)
                    {
                        // Colab entities are united with the ones already found, but
                        // LigacoesDistintas is replaced by the Colab result built from all links.
                        EntidadesDistintas = EntidadesDistintas.Union(RetornarEntidadesDistintasColab(listaEntidades)).ToList();
                        LigacoesDistintas = RetornarLigacoesDistintasColab(listaLigacoes);
                    }
                }
                else
                {
                    // Empty lists, not null, so ConcluirPesquisa can call Any() safely.
                    EntidadesDistintas = new List<Entidade>();
                    LigacoesDistintas = new List<Ligacao>();

                    if (!ErroNaPesquisa)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            ucProgressBar.Visibility = Visibility.Collapsed;
                            CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhuma_resposta"), Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                        }));
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure leaves empty results, so ConcluirPesquisa opens no output dialog.
                EntidadesDistintas = new List<Entidade>();
                LigacoesDistintas = new List<Ligacao>();

                // Cancellation, whether thrown directly or wrapped in an AggregateException, ends
                // the search silently with no error box.
                if ((ex is AggregateException) && ((AggregateException)ex).InnerExceptions.Any(e => e is OperationCanceledException))
                {
                    return;
                }
                else if (ex is OperationCanceledException)
                {
                    return;
                }

                // Para todos os outros erros gera um alerta
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Any other error shows its message on the UI thread.
                    CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                }));
            }
        }


        #region ucFontesDeDados

        /// <summary>
        /// The Caseboard base is always listed. The other two groups use the same licence checks as
        /// ExecutarPesquisa, so the tree matches the sources a search can actually query.
        /// </summary>
        private void CarregarTreeViewFontesDeDados()
        {
            AdicionarConexaoCaseboard();

            if (App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BasesIntegradas, false))
            {
                AdicionarConexoesBasesIntegradas();
            }

            if (App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoTemporario, false))
            {
                AdicionarConexaoBancosTemporarios();
            }
        }

        

        #region ConexaoCaseboard

        /// <summary>
        /// Adds the Caseboard base group with a single checkbox. Its caption is the model name, or
        /// "Caseboard" when that name is empty.
        /// </summary>
        private void AdicionarConexaoCaseboard()
        {
            var tviConexaoCaseboard = new TreeViewItem();
            tviConexaoCaseboard.Header = new UCTreeViewItem(Lang.Label("Base_de_Inteligencia"), "PesquisaVisual_Cor");
            tviConexaoCaseboard.IsExpanded = true;
            tviConexaoCaseboard.Tag = Ferramenta.BancoDeInteligencia;
            tvConexoes.Items.Add(tviConexaoCaseboard);

            var ucKwCaseboard = string.IsNullOrEmpty(App.Modelo.Nome)
                ? new UCTreeViewItemCheckBox("Caseboard", true)
                : new UCTreeViewItemCheckBox(App.Modelo.Nome, true);

            // The initial state is set before the handlers are attached, so loading the tree does
            // not trigger the selection handler.
            ucKwCaseboard.ckSelecionar.IsChecked = App.PesquisarBaseCaseboard;
            // Checked and Unchecked share one handler, which receives both changes.
            ucKwCaseboard.ckSelecionar.Checked += CkSelecionarConexaoCaseboard_Checked;
            ucKwCaseboard.ckSelecionar.Unchecked += CkSelecionarConexaoCaseboard_Checked;
            tviConexaoCaseboard.Items.Add(ucKwCaseboard);
        }

        #endregion

        #region ConexaoBaseIntegrada

        /// <summary>
        /// Syncs App.ConexoesBasesIntegradas with the server's lists and draws one checkbox per
        /// base. For example, say the session holds ID 1 (selected) and ID 5, and the server
        /// returns 1 and 2. Then ID 1 is refreshed and stays selected, ID 2 is added unselected,
        /// and ID 5 is removed.
        /// </summary>
        private void AdicionarConexoesBasesIntegradas()
        {
            var tviConexoesBasesIntegradas = new TreeViewItem();
            tviConexoesBasesIntegradas.Header = new UCTreeViewItem(Lang.Label("Bases_Integradas"), "PesquisaVisual_BasesIntegradas_Cor");
            tviConexoesBasesIntegradas.IsExpanded = true;
            tviConexoesBasesIntegradas.Tag = Ferramenta.BasesIntegradas;
            tvConexoes.Items.Add(tviConexoesBasesIntegradas);

            var basesIntegradas = BasesIntegradasBO.GetBasesIntegradasDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);

            foreach (var baseIntegrada in basesIntegradas)
            {
                // Looks up the session entry with this ID, so the user's selection survives
                // reloading the window.
                var khAntiga = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == baseIntegrada.ID);
                if (khAntiga == null)
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = false;
                    App.ConexoesBasesIntegradas.Add(baseIntegrada);
                }
                else
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = khAntiga.SelecionadoSessaoCaseboard;
                    // The stale object is swapped for the fresh one from the server, keeping only
                    // its selection flag. The entry moves to the end of the list.
                    App.ConexoesBasesIntegradas.Remove(khAntiga);
                    App.ConexoesBasesIntegradas.Add(baseIntegrada);
                }
                var ucBaseIntegrada = new UCTreeViewItemCheckBox(baseIntegrada.NomeArquivo, baseIntegrada.SelecionadoSessaoCaseboard, baseIntegrada.ID);
                ucBaseIntegrada.ckSelecionar.Checked += CkSelecionarConexaoBaseIntegrada_Checked;
                ucBaseIntegrada.ckSelecionar.Unchecked += CkSelecionarConexaoBaseIntegrada_Checked;
                tviConexoesBasesIntegradas.Items.Add(ucBaseIntegrada);
            }

            var buscasVisuaisBasesIntegradasePublicas = BasesIntegradasBO.GetBuscasVisuaisBasesIntegradasPublicas(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);

            // Public visual searches on integrated bases go through the same merge and appear
            // under the same tree group.
            foreach (var baseIntegrada in buscasVisuaisBasesIntegradasePublicas)
            {
                var khAntiga = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == baseIntegrada.ID);
                if (khAntiga == null)
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = false;
                    App.ConexoesBasesIntegradas.Add(baseIntegrada);
                }
                else
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = khAntiga.SelecionadoSessaoCaseboard;
                    App.ConexoesBasesIntegradas.Remove(khAntiga);
                    App.ConexoesBasesIntegradas.Add(baseIntegrada);
                }
                var ucBaseIntegrada = new UCTreeViewItemCheckBox(baseIntegrada.NomeArquivo, baseIntegrada.SelecionadoSessaoCaseboard, baseIntegrada.ID);
                ucBaseIntegrada.ckSelecionar.Checked += CkSelecionarConexaoBaseIntegrada_Checked;
                ucBaseIntegrada.ckSelecionar.Unchecked += CkSelecionarConexaoBaseIntegrada_Checked;
                tviConexoesBasesIntegradas.Items.Add(ucBaseIntegrada);
            }

            // Remove as bases integradas que não foram encontradas
            for (var i = 0; i < App.ConexoesBasesIntegradas.Count; i++)
            {
                if (basesIntegradas.FirstOrDefault(con => con.ID == App.ConexoesBasesIntegradas[i].ID) == null
                    && buscasVisuaisBasesIntegradasePublicas.FirstOrDefault(con => con.ID == App.ConexoesBasesIntegradas[i].ID) == null)
                {
                    // The i-- runs after the removal, so the entry that slides into slot i is
                    // still checked.
                    App.ConexoesBasesIntegradas.RemoveAt(i--);
                }
            }
        }
        #endregion

        
        #endregion

        #endregion
    }
}
