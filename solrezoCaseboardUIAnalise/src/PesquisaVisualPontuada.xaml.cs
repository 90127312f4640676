/*
 * Builds and runs a scored graph search: entity and link visuals dropped on Board carry conditions
 * in the shared Condicoes collection, and an IdBanco of 1 marks an item as search output. The
 * search command validates the board, then a BackgroundWorker has PesquisarBanco turn it into one
 * SQL query per data source, with an ID column per visual, a CASE score column per field
 * condition, joins taken from the links and the conditions ORed together. Output objects are
 * fetched by ID, their summed scores are written to Tag, and the merged results are shown in
 * SaidaDeDados. Saved searches are Serializador JSON, encrypted by Crypto4sec and stored inside
 * ArquivoCaseboard records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System.Windows.Controls;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary> Lógica interna para PesquisaVisualPontuada.xaml </summary>
    public partial class PesquisaVisualPontuada : ChromelessWindow
    {
        #region Eventos roteados
        /// <summary>
        /// The commands are static, so one instance of each is shared by every window of this type;
        /// CarregarEventosRoteados binds them to this window's handlers through its own
        /// CommandBindings and adds the key gestures to these shared objects.
        /// </summary>
        public static RoutedCommand btnNovaPesquisa = new RoutedCommand();
        public static RoutedCommand btnAbrir = new RoutedCommand();
        public static RoutedCommand btnSalvar = new RoutedCommand();
        public static RoutedCommand btnSalvarComo = new RoutedCommand();
        public static RoutedCommand btnPesquisar = new RoutedCommand();
        public static RoutedCommand btnExcluirSelecionados = new RoutedCommand();
        #endregion Eventos roteados

        #region Propriedades
        public string TituloJanela { get { return Title; } set { Title = value; } }
        /// <summary>
        /// IconeJanela and Topo are resource keys; the Loaded handler looks them up in
        /// Application.Current.Resources for the ribbon's icon and background image.
        /// </summary>
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read by ImagemHelper.EscurecerCor; nothing is cached,
        /// so it follows any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        /// <summary>
        /// Null means the current search has never been stored: Salvar then asks for a location and
        /// inserts a record, while a non-null value makes Salvar overwrite it and lets SalvarComo
        /// prefill the name. Abrir reads its ArquivoBinario.
        /// </summary>
        public ArquivoCaseboard ArquivoPesquisaVisual;

        /// <summary>
        /// Window that opened this one; it is handed to SaidaDeDados, and when it is non-null a
        /// confirmed output dialog closes this window without the save prompt.
        /// </summary>
        private object JanelaChamadora { get; set; }
        /// <summary>
        /// When true, the Closing handler returns at once, skipping both the unsaved-changes prompt
        /// and the worker cancellation.
        /// </summary>
        public bool FecharSemPerguntar { get; set; }
        #endregion Propriedades

        #region Variavéis
        /// <summary>
        /// Filled by PreencherAbasERibbons during Loaded and passed to UCRibbonAreaAbas; calling
        /// that method again would append a second tab to the same list.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Holds every condition of every board object. The same instance is passed to
        /// PesquisaVisualPontuadaParametros, which edits it in place, so the grid and labels have
        /// to be refreshed here afterwards. ZerarPesquisa replaces the instance, and dialogs opened
        /// later receive the new one.
        /// </summary>
        private ObservableCollection<PesquisaVisualCondicao> Condicoes = new ObservableCollection<PesquisaVisualCondicao>();

        public List<string> IdTipoDadoPesquisadoParaRemover = new List<string> { "PK" };
        /// <summary>
        /// Runs the database searches off the UI thread. Its handlers are attached once in the
        /// constructor; btnPesquisar starts it and the Closing handler may cancel it.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker();

        /// <summary>
        /// Written by Worker_DoWork on the worker thread and read by Worker_RunWorkerCompleted on
        /// the UI thread after the run ends, so the two never use them at the same time.
        /// </summary>
        private List<Entidade> EntidadesResultadoBusca { get; set; } = new List<Entidade>();
        private List<Ligacao> LigacoesResultadoBusca { get; set; } = new List<Ligacao>();

        #endregion Variavéis

        #region Construtor

        /// <summary>
        /// InitializeComponent must run first because Board, the grids and the progress bar come
        /// from the XAML. When a file is passed, Abrir loads it here, before Loaded, so the board
        /// is already filled when the window appears; a decryption or parse failure at that point
        /// escapes the constructor.
        /// </summary>
        public PesquisaVisualPontuada(ArquivoCaseboard arquivoPesquisa = null, object janelaChamadora = null)
        {
            InitializeComponent();
            CarregarEventosRoteados();
            JanelaChamadora = janelaChamadora;

            //Eventos do board
            Board.EntidadeVisualMouseDoubleClick += BoardVirtual_OnEntidadeVisualMouseDoubleClick;
            // Right-click handlers build a context menu whose items act on the board's current
            // selection rather than only on the clicked visual.
            Board.EntidadeVisualMouseRightButtonDown += BoardVirtual_OnEntidadeVisualMouseRightButtonDown;
            Board.LigacaoVisualMouseDoubleClick += BoardVirtual_OnLigacaoVisualouseDoubleClick;
            Board.LigacaoVisualMouseRightButtonDown += BoardVirtual_LigacaoVisualMouseRightButtonDown;
            // Drop handlers mark each newly placed entity or link as search output and give it its
            // first label.
            Board.EntidadeVisualDrop += BoardVirtual_OnEntidadeVisualDrop;
            Board.LigacaoVisualDrop += BoardVirtual_OnLigacaoVisualDrop;
            // ZoomChange is subscribed to a handler with an empty body.
            Board.ZoomChange += BoardVirtual_ZoomChange;

            TituloJanela = Lang.Label("Pesquisa_Visual_Pontuada");
            IconeJanela = "PesquisaVisualPontuada";
            Topo = "Topo_Pesquisa_Visual_Pontuada";
            // The as cast yields null when the resource is missing or is not a SolidColorBrush,
            // and that null then becomes the window and status bar background.
            CorJanela = Application.Current.Resources["CorPesquisaVisualPontuada"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            ArquivoPesquisaVisual = arquivoPesquisa;
            // Opening here skips the save prompt that btnAbrir shows, since there is no earlier
            // search to lose.
            if (ArquivoPesquisaVisual != null)
            {
                Abrir();
            }

            // The bar is set up once and stays collapsed until btnPesquisar shows it; its label
            // text is later replaced by the messages the worker reports.
            ucProgressBar.progressBar.IsIndeterminate = true;
            ucProgressBar.progressBar.Progress = 70;
            ucProgressBar.tbLabel.Text = Lang.Label("Processando_TP");

            // Handlers are attached only here; attaching them again would make each run report and
            // complete twice.
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.ProgressChanged += Worker_ProgressChanged;
            // Without WorkerReportsProgress the ReportProgress calls in Worker_DoWork and
            // PesquisarBancosTemporarios would throw InvalidOperationException;
            // WorkerSupportsCancellation is likewise required for the CancelAsync call in the
            // Closing handler.
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. It searches the main base only when
        /// App.PesquisarBaseCaseboard is true, as left by the Caseboard checkbox, then appends the
        /// results of every selected temporary base to the same two lists.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The percentage is a fixed 1; only the message in UserState is used by
            // Worker_ProgressChanged.
            worker.ReportProgress(1, Lang.Message("Pesquisando_nas_bases_de_inteligencia"));

            // Fresh lists on each run keep the results of a previous search from mixing with this
            // one, including when the main base is skipped.
            EntidadesResultadoBusca = new List<Entidade>();
            LigacoesResultadoBusca = new List<Ligacao>();

            if (App.PesquisarBaseCaseboard)
            {
                // Calling PesquisarBanco without a bank targets the main base; on failure it shows
                // the error and returns whatever it had gathered, so the run goes on with the
                // temporary bases.
                var resultadosBusca = PesquisarBanco();
                EntidadesResultadoBusca = resultadosBusca.Item1;
                LigacoesResultadoBusca = resultadosBusca.Item2;
            }

            // The lists are passed by reference and grown with AddRange, so results from several
            // bases simply add up, with no removal of duplicates across bases.
            PesquisarBancosTemporarios(EntidadesResultadoBusca, LigacoesResultadoBusca);
            // Cancellation is only looked at after every search has finished, so CancelAsync does
            // not shorten a running query; it only keeps the results from being shown.
            e.Cancel = worker.CancellationPending;
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread, so the label can be set directly; a report with no message
            // leaves the label unchanged.
            if (e.UserState != null)
                ucProgressBar.SetLabel(e.UserState.ToString());
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The bar is hidden before the cancellation check so it also disappears when the
            // window is closing.
            ucProgressBar.Visibility = Visibility.Collapsed;
            if (e.Cancelled)
                return;
            // Output opens when either list has items; a search that found only links still shows
            // them.
            if (EntidadesResultadoBusca.Any() || LigacoesResultadoBusca.Any())
            {
                // Tag holds the score written by SomarPontuacaoEntidades or
                // SomarPontuacaoLigacoes, so ordering by it descending puts the best matches
                // first; Owner keeps the dialog above this window.
                Window janela = new SaidaDeDados(EntidadesResultadoBusca.OrderByDescending(ent => ent.Tag).ToList(), LigacoesResultadoBusca.OrderByDescending(ent => ent.Tag).ToList(), Ferramenta.PesquisaPontuada, JanelaChamadora)
                {
                    Owner = this
                };
                var saidaDialogResult = janela.ShowDialog();
                // Only when another window opened this one does a confirmed output dialog close
                // it, and FecharSemPerguntar makes that close skip the save prompt.
                if (JanelaChamadora != null)
                {
                    if (saidaDialogResult == true)
                    {
                        FecharSemPerguntar = true;
                        Close();
                    }
                }
            }
            else
            {
                // Reached when neither list has items, including when a search failed and its
                // error was already shown.
                CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhuma_resposta"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        #endregion Construtor

        #region Metodos

        /// <summary>
        /// Carrega eventos roteados
        /// </summary>
        private void CarregarEventosRoteados()
        {
            // Bindings live in this window's CommandBindings, so the shared commands run this
            // window's handlers when invoked from within it.
            CommandBindings.Add(new CommandBinding(btnNovaPesquisa, btnNovaPesquisa_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrir, btnAbrir_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvar, btnSalvar_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarComo, btnSalvarComo_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisar, btnPesquisar_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirSelecionados, btnExcluirSelecionados_Executed));

            // btnPesquisar gets no shortcut; deletion is reached through the Delete key or the
            // context menu rather than a ribbon button.
            btnNovaPesquisa.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            btnAbrir.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
            btnSalvar.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
            btnSalvarComo.InputGestures.Add(new KeyGesture(Key.F12));
            btnExcluirSelecionados.InputGestures.Add(new KeyGesture(Key.Delete));
        }

        /// <summary>
        /// Preenche as abas e ribbons da tela de Pesquisa Visual
        /// </summary>
        private void PreencherAbasERibbons()
        {
            // Builds the single ribbon tab: new search, then the open and save group, then search,
            // with separators between the three groups. Each button is tied to its routed command,
            // so the ribbon and the shortcuts run the same handler.
            var abaPesquisaPontuada = new Aba("", false, true);

            BotaoRibbonHelper.CriarBotao(abaPesquisaPontuada, "PesquisaVisual_Nova", Lang.Label("Nova"), Lang.Label("Nova_Pesquisa"), btnNovaPesquisa, false);
            BotaoRibbonHelper.CriarSeparador(abaPesquisaPontuada);
            BotaoRibbonHelper.CriarBotao(abaPesquisaPontuada, "PesquisaVisual_Abrir", Lang.Label("Pesquisa_Visual_Pontuada"), Lang.Label("Abrir"), btnAbrir, false);
            BotaoRibbonHelper.CriarBotao(abaPesquisaPontuada, "Salvar_Importacao", Lang.Label("Pesquisa_Visual_Pontuada"), Lang.Label("Salvar"), btnSalvar, false);
            BotaoRibbonHelper.CriarBotao(abaPesquisaPontuada, "Salvar_Como_Importacao", Lang.Label("Pesquisa_Visual_Pontuada"), Lang.Label("Salvar_como"), btnSalvarComo, false);
            BotaoRibbonHelper.CriarSeparador(abaPesquisaPontuada);
            BotaoRibbonHelper.CriarBotao(abaPesquisaPontuada, "PesquisaVisual_Pesquisar", Lang.Label("Pesquisar"), Lang.Label("Pesquisar"), btnPesquisar, false);
            abas.Add(abaPesquisaPontuada);
        }

        /// <summary>
        /// Irá carregar as conexões no treeview com as bases da caseboard e as temporárias
        /// </summary>
        private void CarregarTreeViewFontesDeDados()
        {
            // The Caseboard base node is added before the temporary bases node, so it appears
            // first in tvConexoes.
            AdicionarConexaoCaseboard();
            AdicionarConexaoBancosTemporarios();
        }

        /// <summary>
        /// Adiciona a conexão da Caseboard no treeviewConexoes
        /// </summary>
        private void AdicionarConexaoCaseboard()
        {
            // The root node's Tag is a Ferramenta value; AtualizarBasesIntegradasConectadas and
            // AtualizarBancosTemporariosConectados cast every top-level Tag to Ferramenta, so each
            // root added to tvConexoes must carry one.
            var tviBaseCaseboard = new TreeViewItem { Header = new UCTreeViewItem(Lang.Label("Base_de_Inteligencia"), "PesquisaVisual_Cor"), IsExpanded = true, Tag = Ferramenta.BancoDeInteligencia };
            tvConexoes.Items.Add(tviBaseCaseboard);

            UCTreeViewItemCheckBox tviConexaoCaseboard;
            // Falls back to the literal name when the model name is null or empty.
            if (!string.IsNullOrEmpty(App.Modelo.Nome))
            {
                tviConexaoCaseboard = new UCTreeViewItemCheckBox(App.Modelo.Nome, true);
            }
            else
            {
                tviConexaoCaseboard = new UCTreeViewItemCheckBox("Caseboard", true);
            }
            // IsChecked is set before the handlers are attached, so showing the stored state does
            // not fire CkSelecionarConexaoCaseboard_Checked.
            tviConexaoCaseboard.ckSelecionar.IsChecked = App.PesquisarBaseCaseboard;
            // The same handler serves Checked and Unchecked and reads IsChecked to decide the new
            // value.
            tviConexaoCaseboard.ckSelecionar.Checked += CkSelecionarConexaoCaseboard_Checked;
            tviConexaoCaseboard.ckSelecionar.Unchecked += CkSelecionarConexaoCaseboard_Checked;
            tviBaseCaseboard.Items.Add(tviConexaoCaseboard);
        }

        /// <summary>
        /// Adiciona as conexões dos bancos temporários no treeviewConexoes
        /// </summary>
        private void AdicionarConexaoBancosTemporarios()
        {
            // The Name lets ValidarBancosDeDados find this node with FindChild at search time, and
            // the Tag lets AtualizarBancosTemporariosConectados pick it out among the roots.
            TreeViewItem tviBancosTemporarios = new TreeViewItem { Name = "tviBancosTemporarios", Header = new UCTreeViewItem(Lang.Label("Bases_Temporarias"), "BancoTemporario_Cor"), IsExpanded = true, Tag = Ferramenta.BancoTemporario };
            tvConexoes.Items.Add(tviBancosTemporarios);

            // Set when a bank was dropped, so the configuration file is written at most once,
            // after the loop.
            bool arquivoPesquisaAlterado = false;
            // ToList never returns null, so the pattern always matches; what matters is that it
            // yields a separate list, since the loop removes items from BancosTemporarios and
            // enumerating that collection directly while removing from it would throw.
            if (App.ConfiguracaoCaseboard.BancosTemporarios.Where(x => x.Valido).ToList() is List<BancoTemporario> bancosTemporariosValidos)
            {
                foreach (var banco in bancosTemporariosValidos)
                {
                    // A bank whose file no longer exists is removed from the configuration and
                    // gets no tree item.
                    if (!File.Exists(banco.Path))
                    {
                        App.ConfiguracaoCaseboard.BancosTemporarios.Remove(banco);
                        arquivoPesquisaAlterado = true;
                        continue;
                    }

                    // The bank ID goes to the item; the checkbox handler and ValidarBancosDeDados
                    // later look the bank up again by an int Tag.
                    var tviBancoTemporario = new UCTreeViewItemCheckBox(banco.Nome, banco.SelecionadoSessaoCaseboard, banco.ID);
                    // As with the Caseboard node, the stored selection is given before the
                    // handlers are attached, so no handler fires while the tree is built.
                    tviBancoTemporario.ckSelecionar.Checked += CkSelecionarConexaoBancoTemporario_Checked;
                    tviBancoTemporario.ckSelecionar.Unchecked += CkSelecionarConexaoBancoTemporario_Checked;
                    tviBancosTemporarios.Items.Add(tviBancoTemporario);
                }
            }

            if (arquivoPesquisaAlterado)
            {
                // Persists the removal of missing banks so they are not offered again.
                App.SalvarArquivoConfiguracao();
            }
        }

        /// <summary>
        /// Irá abrir um arquivo de pesquisa visual.
        /// </summary>
        private void Abrir()
        {
            // Requires ArquivoPesquisaVisual to be set. ArquivoBinario holds the UTF-8 bytes of
            // the encrypted text written by Salvar or SalvarComo; it is turned back into a string,
            // decrypted with the same fixed key and parsed as JSON. A wrong key or damaged content
            // throws from here to the caller.
            JObject pesquisaVisualJSON = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(ArquivoPesquisaVisual.ArquivoBinario), "CHAVE_CRIPTOGRAFIA_PLACEHOLDER"));
            // Serializador fills Board and the existing Condicoes instance in place, so the
            // collection the dialogs share stays the same object.
            Serializador.DesserializarPesquisaVisual(Board, Condicoes, pesquisaVisualJSON);

            // A freshly loaded search counts as unchanged, so closing right after opening asks
            // nothing.
            Board.Editado = false;

            // Clearing ItemsSource first forces the grid to rebind even when the new list has the
            // same content.
            dgVisualizarCondicoes.ItemsSource = null;
            // The grid gets a filtered copy without set and count conditions; because it is a
            // copy, later edits to Condicoes show only when one of the refresh points rebuilds it.
            dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto && con.Tipo != TipoCondicaoPesquisa.CondicaoContagem).ToList();
        }

        /// <summary>
        /// Irá salvar a pesquisa visual atual.
        /// Se a pesquisa atual não tiver sido salva, irá abrir um explorador para que o usuário escolha onde salvar.
        /// </summary>
        /// <returns></returns>
        public bool Salvar()
        {
            // Returns true only when the search was actually written. An empty board is refused
            // with a message before any dialog opens.
            if (Board.GetEntidadesVisuais().Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_salvar_uma_pesquisa_vazia"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                return false;
            }

            //Se a pesquisa ainda não foi salva
            if (ArquivoPesquisaVisual == null)
            {
                // The explorer lets the user pick folder, name, visibility, editability and
                // segmentations for the new record.
                ExploradorCaseboard objPesquisaSalvar = new ExploradorCaseboard(Ferramenta.PesquisaPontuada, false, false) { TituloJanela = Lang.Label("Salvar"), Owner = this }; //Para escolher onde irá salvar

                var dialogResult = objPesquisaSalvar.ShowDialog();
                // Closing the explorer without confirming falls through to the final return false.
                if (dialogResult == true)
                {
                    //Verificar se a pesquisa possui nome

                    if (!String.IsNullOrEmpty(objPesquisaSalvar.NomeArquivo))
                    {
                        // Creation user and date come from the logged-in user and the clock; the
                        // explorer supplies everything else.
                        ArquivoPesquisaVisual = new ArquivoCaseboard
                        {
                            NomeArquivo = objPesquisaSalvar.NomeArquivo,
                            Publico = objPesquisaSalvar.Publico,
                            Editavel = objPesquisaSalvar.Editavel,
                            IDPasta = objPesquisaSalvar.IDPastaSelecionada,
                            IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                            NomeUsuarioCriacao = App.UsuarioLogado.Login,
                            DataCriacao = DateTime.Now,
                            SegementacoesArquivo = objPesquisaSalvar.SegmentacoesArquivo,
                        };

                        // The serialized JSON text is encrypted with the fixed key and stored as
                        // UTF-8 bytes, the exact reverse of the chain in Abrir.
                        var pesquisaDeserializada = Serializador.SerializarPesquisaVisual(Board, Condicoes).ToString();
                        byte[] pesquisaCifradaEmByteArray = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(pesquisaDeserializada, "CHAVE_CRIPTOGRAFIA_PLACEHOLDER"));
                        ArquivoPesquisaVisual.ArquivoBinario = pesquisaCifradaEmByteArray;
                        // The ID returned by the insert is stored on the record, so the next
                        // Salvar takes the overwrite branch instead of inserting again.
                        ArquivoPesquisaVisual.ID = PesquisaVisualPontuadaBO.InserirPesquisaVisual(ArquivoPesquisaVisual, App.UsuarioLogado, Ferramenta.PesquisaPontuada, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                        // Segmentations are written on the analysis server connection only after
                        // the insert, so the record passed in already carries its new ID.
                        ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoPesquisaVisual, Ferramenta.PesquisaPontuada, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                        // Clearing Editado stops the close and new-search prompts from asking
                        // again about changes just saved.
                        Board.Editado = false;
                        return true;
                    }

                    // A confirmed explorer with an empty name saves nothing.
                    return false;
                }
            }
            else // Se a pesquisa ja tiver sido salva anteriormente, salva em cima da versão antiga.
            {
                // Overwriting keeps the creation fields and only stamps the alteration date and
                // user; segmentations are not written again on this path.
                ArquivoPesquisaVisual.DataUltimaAlteracao = DateTime.Now;
                ArquivoPesquisaVisual.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
                ArquivoPesquisaVisual.NomeUsuarioAlteracao = App.UsuarioLogado.Login;

                var pesquisaVisualSerializada = Serializador.SerializarPesquisaVisual(Board, Condicoes).ToString();
                byte[] pesquisaVisualCifradatoByteArray = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(pesquisaVisualSerializada, "CHAVE_CRIPTOGRAFIA_PLACEHOLDER"));
                ArquivoPesquisaVisual.ArquivoBinario = pesquisaVisualCifradatoByteArray;

                // The record keeps its ID, so the alteration targets the same stored search.
                PesquisaVisualPontuadaBO.AlterarPesquisaVisual(ArquivoPesquisaVisual, App.UsuarioLogado, Ferramenta.PesquisaPontuada, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                Board.Editado = false;
                return true;
            }
            // Reached only when the explorer for a first save was closed without confirming.
            return false;
        }

        /// <summary>
        /// Irá abrir um explorador para que o usuário possa escolher qual será o diretório que a pesquisa atual irá ser salva.
        /// </summary>
        /// <returns></returns>
        public bool SalvarComo()
        {
            // SalvarComo reads ArquivoPesquisaVisual.NomeArquivo, so it needs an already saved
            // search; btnSalvarComo sends unsaved searches to Salvar instead.
            if (Board.GetEntidadesVisuais().Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_salvar_uma_pesquisa_vazia"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                return false;
            }

            ExploradorCaseboard objPesquisaSalvar = new ExploradorCaseboard(Ferramenta.PesquisaPontuada, false, false) { TituloJanela = Lang.Label("Salvar"), Owner = this }; //Para escolher onde irá salvar
            // Prefills the current name so the user can keep or change it.
            objPesquisaSalvar.txtNomeArquivo.Text = ArquivoPesquisaVisual.NomeArquivo;
            var dialogResult = objPesquisaSalvar.ShowDialog();
            if (dialogResult == true)
            {
                if (!String.IsNullOrEmpty(objPesquisaSalvar.NomeArquivo))
                {
                    // Publico is carried over from the current record rather than taken from the
                    // explorer.
                    bool arquivoPublico = ArquivoPesquisaVisual.Publico;
                    // A new record object replaces the reference, so from here on the window saves
                    // to the copy while the earlier stored search is left as it was.
                    ArquivoPesquisaVisual = new ArquivoCaseboard
                    {
                        NomeArquivo = objPesquisaSalvar.NomeArquivo,
                        Publico = arquivoPublico,
                        IDPasta = objPesquisaSalvar.IDPastaSelecionada,
                        IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                        NomeUsuarioCriacao = App.UsuarioLogado.Login,
                        DataCriacao = DateTime.Now,
                        SegementacoesArquivo = objPesquisaSalvar.SegmentacoesArquivo,
                    };

                    var pesquisaDeserializada = Serializador.SerializarPesquisaVisual(Board, Condicoes).ToString();
                    byte[] pesquisaCifradaEmByteArray = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(pesquisaDeserializada, "CHAVE_CRIPTOGRAFIA_PLACEHOLDER"));
                    ArquivoPesquisaVisual.ArquivoBinario = pesquisaCifradaEmByteArray;
                    // Inserted as a new record; the returned ID makes later plain saves overwrite
                    // this copy.
                    ArquivoPesquisaVisual.ID = PesquisaVisualPontuadaBO.InserirPesquisaVisual(ArquivoPesquisaVisual, App.UsuarioLogado, Ferramenta.PesquisaPontuada, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoPesquisaVisual, Ferramenta.PesquisaPontuada, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    Board.Editado = false;
                    return true;
                }
            }
            // Cancelling the explorer, or confirming it with an empty name, returns false without
            // saving.
            return false;
        }

        /// <summary>
        /// Remove todos os visuais do Board e remove todas as condições de pesquisa
        /// </summary>
        private void ZerarPesquisa()
        {
            // Dropping the file reference makes the next save ask for a location again.
            ArquivoPesquisaVisual = null;
            Board.ZerarBoard();
            // A new collection replaces the old one rather than clearing it; dialogs opened later
            // receive this new instance.
            Condicoes = new ObservableCollection<PesquisaVisualCondicao>();
            dgVisualizarCondicoes.ItemsSource = null;
            // Here the grid is bound to the collection itself, unfiltered, unlike the filtered
            // copies set elsewhere.
            dgVisualizarCondicoes.ItemsSource = Condicoes;
            Board.Editado = false;
        }

        /// <summary>
        /// Irá atualizar a etiqueta de uma entidade visual do Board. Inclui na etiqueta o número de condições que foram estabelecidas e se a entidade é saída da pesquisa ou não.
        /// </summary>
        /// <param name="entidadeVisual">A entidade visual que será atualizada.</param>
        private void AtualizarEtiquetaEntidade(EntidadeVisual entidadeVisual)
        {
            // Conditions are matched to the entity by object reference, and each type is counted
            // separately. Example: an output entity shown as Pessoa with IDAux 2, three field
            // conditions and one sum condition gets four lines: Pessoa 2, output Yes, attribute
            // conditions 3 and sum conditions 1. Count and set conditions add a Yes line, not a
            // number.
            int qtdAtributo = Condicoes.Where(con => con.Objeto == entidadeVisual.Entidade && con.Tipo == TipoCondicaoPesquisa.CondicaoCampo).Count();
            int qtdSoma = Condicoes.Where(con => con.Objeto == entidadeVisual.Entidade && con.Tipo == TipoCondicaoPesquisa.CondicaoSoma).Count();
            int qtdCount = Condicoes.Where(con => con.Objeto == entidadeVisual.Entidade && con.Tipo == TipoCondicaoPesquisa.CondicaoContagem).Count();
            int qtdConjunto = Condicoes.Where(con => con.Objeto == entidadeVisual.Entidade && con.Tipo == TipoCondicaoPesquisa.CondicaoConjunto).Count();

            // Both variables refer to the same object; the Objeto-typed one is used to read
            // IdBanco and write the label.
            var objeto = (Objeto)entidadeVisual.Entidade;
            var entidade = entidadeVisual.Entidade;

            // In this window IdBanco serves as the output flag: 1 means the entity is returned by
            // the search, 0 means it only constrains it.
            if (objeto.IdBanco == 1)
            {
                objeto.EtiquetaPersonalizada = entidade.EntidadeModelo.NomeExibicao + " " + entidade.IDAux.ToString() + "" + "\n" + Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Sim");
            }
            else
            {
                objeto.EtiquetaPersonalizada = entidade.EntidadeModelo.NomeExibicao + " " + entidade.IDAux.ToString() + "" + "\n" + Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Nao");
            }

            //Acrescentar do número de condições na etiqueta
            if (qtdAtributo > 0)
                objeto.EtiquetaPersonalizada += "\n" + Lang.Label("Condicoes_de_atributos") + ": " + qtdAtributo.ToString();
            if (qtdSoma > 0)
                objeto.EtiquetaPersonalizada += "\n" + Lang.Label("Condicoes_de_soma") + ": " + qtdSoma.ToString();
            if (qtdCount > 0)
                objeto.EtiquetaPersonalizada += "\n" + Lang.Label("Contagem") + ": " + Lang.Label("Sim");
            if (qtdConjunto > 0)
                objeto.EtiquetaPersonalizada += "\n" + Lang.Label("Filtro_de_conjunto") + ": " + Lang.Label("Sim");

            // Redraws the visual so the new label appears at once.
            entidadeVisual.AtualizarVisual();
        }

        /// <summary>
        /// Irá atualizar a etiqueta de uma ligação visual do Board. Inclui na etiqueta o número de condições que foram estabelecidas e se a ligação é saída da pesquisa ou não.
        /// </summary>
        /// <param name="ligacaoVisual">A ligação visual que será configurada.</param>
        private void AtualizarEtiquetaLigacao(LigacaoVisual ligacaoVisual)
        {
            // Same counting as AtualizarEtiquetaEntidade, but a link's label has no display name
            // or IDAux, so it starts with the output line.
            int qtdAtributo = Condicoes.Where(con => con.Objeto == ligacaoVisual.Ligacao && con.Tipo == TipoCondicaoPesquisa.CondicaoCampo).Count();
            int qtdSoma = Condicoes.Where(con => con.Objeto == ligacaoVisual.Ligacao && con.Tipo == TipoCondicaoPesquisa.CondicaoSoma).Count();
            int qtdCount = Condicoes.Where(con => con.Objeto == ligacaoVisual.Ligacao && con.Tipo == TipoCondicaoPesquisa.CondicaoContagem).Count();
            int qtdConjunto = Condicoes.Where(con => con.Objeto == ligacaoVisual.Ligacao && con.Tipo == TipoCondicaoPesquisa.CondicaoConjunto).Count();

            var objeto = (Objeto)ligacaoVisual.Ligacao;
            var ligacao = ligacaoVisual.Ligacao;

            // IdBanco 1 marks the link as output, as it does for entities.
            if (objeto.IdBanco == 1)
            {
                objeto.EtiquetaPersonalizada = Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Sim");
            }
            else
            {
                objeto.EtiquetaPersonalizada = Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Nao");
            }

            //Acrescentar do número de condições na etiqueta
            if (qtdAtributo > 0)
                objeto.EtiquetaPersonalizada += "\n" + Lang.Label("Condicoes_de_atributos") + ": " + qtdAtributo.ToString();
            if (qtdSoma > 0)
                objeto.EtiquetaPersonalizada += "\n" + Lang.Label("Condicoes_de_soma") + ": " + qtdSoma.ToString();
            if (qtdCount > 0)
                objeto.EtiquetaPersonalizada += "\n" + Lang.Label("Contagem") + ": " + Lang.Label("Sim");
            if (qtdConjunto > 0)
                objeto.EtiquetaPersonalizada += "\n" + Lang.Label("Filtro_de_conjunto") + ": " + Lang.Label("Sim");

            ligacaoVisual.AtualizarVisual();
        }

        /// <summary>
        /// Irá averiguar se a pesquisa visual atual está no padrão de condições que a pesquisa exige. Se estiver, irá retornar true. 
        /// Se não estiver, irá retornar false e uma mensagem de aviso explicando a irregularidade.
        /// </summary>
        /// <returns></returns>
        public bool VerificarConformidadesDaPesquisa()
        {
            // The checks run in this order and stop at the first failure, which has already shown
            // its own message. ValidarBancosDeDados comes second because it may remove missing
            // temporary bases from the tree and the configuration before the board itself is
            // checked.
            if (!ValidarConexoesSelecionadas())
            {
                return false;
            }
            if (!ValidarBancosDeDados())
            {
                return false;
            }
            if (!ValidarExistenciaEntidadesPesquisa())
            {
                return false;
            }
            if (!ValidarSaidaDaPesquisa())
            {
                return false;
            }
            if (!ValidarGruposNaPesquisa())
            {
                return false;
            }
            if (!ValidarCondicoesNaPesquisa())
            {
                return false;
            }
            if (!ValidarCondicoesDeConjuntos())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Irá validar se existe alguma conexão selecionada no treeviewConexoes para fazer a pesquisa
        /// </summary>
        /// <returns></returns>
        private bool ValidarConexoesSelecionadas()
        {
            // Passes when the main base is checked or at least one temporary base is selected for
            // the session; otherwise it warns.
            if (App.PesquisarBaseCaseboard)
            {
                return true;
            }
            else if (App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.SelecionadoSessaoCaseboard))
            {
                return true;
            }

            CbMessageBox.Show(Lang.Message("Nao_ha_nenhuma_conexao_selecionada_Selecione_pelo_menos_uma_conexao_antes_de_pesquisar"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
            return false;
        }

        /// <summary>
        /// Irá validar se os bancos de dados temporários selecionados ainda estão acessíveis
        /// </summary>
        /// <returns></returns>
        private bool ValidarBancosDeDados()
        {
            // The tree node is found by the Name given in AdicionarConexaoBancosTemporarios. Files
            // are checked again here because one may have been deleted since the tree was built.
            var tviBancosTemporarios = ObjetoVisualHelper.FindChild(tvConexoes, "tviBancosTemporarios", typeof(TreeViewItem)) as TreeViewItem;
            bool bdtRemovido = false;
            bool existeObjetoSelecionadoDaFonteRemovida = false;

            // ToList takes a copy because matching items are removed from the same Items
            // collection inside the loop.
            foreach (var tviBancoTemporario in tviBancosTemporarios.Items.OfType<UCTreeViewItemCheckBox>().ToList())
            {
                // The bank is looked up by the checkbox's Tag cast to int; an item whose bank is
                // no longer configured is skipped.
                var bancoTemporario = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(bas => bas.ID == (int)tviBancoTemporario.ckSelecionar.Tag);

                if (bancoTemporario != null && !File.Exists(bancoTemporario.Path))
                {
                    // Only removing a checked bank blocks the search. Example: of two banks, an
                    // unchecked one whose file was deleted is dropped silently and the search goes
                    // on, while a checked one stops it with a warning.
                    if (tviBancoTemporario.ckSelecionar.IsChecked == true)
                        existeObjetoSelecionadoDaFonteRemovida = true;

                    tviBancosTemporarios.Items.Remove(tviBancoTemporario);
                    App.ConfiguracaoCaseboard.BancosTemporarios.Remove(bancoTemporario);
                    bdtRemovido = true;
                }
            }

            // Saves the configuration once when any bank was removed.
            if (bdtRemovido)
                App.SalvarArquivoConfiguracao();

            if (existeObjetoSelecionadoDaFonteRemovida)
            {
                CbMessageBox.Show(Lang.Message("Um_Banco_Temporario_selecionado_nao_foi_encontrado_e_foi_excluido_da_lista_Execute_a_pesquisa_novamente"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Irá validar se existe entidades no Board da Pesquisa Visual Pontuada.
        /// </summary>
        /// <returns>True se tiver entidades, false se não houver.</returns>
        private bool ValidarExistenciaEntidadesPesquisa()
        {
            // The same emptiness test that Salvar and SalvarComo use.
            if (Board.GetEntidadesVisuais().Count == 0)
            {
                CbMessageBox.Show(Lang.Message("A_pesquisa_esta_vazia_Adicione_algum_item_antes_de_executar_a_pesquisa"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Irá validar se existe alguma entidade com o _idBanco igual a 1
        /// </summary>
        /// <returns>True se existir algum objeto com o _idBanco igual a 1, false se não houver nenhum objeto com o _idBanco igual a 1</returns>
        private bool ValidarSaidaDaPesquisa()
        {
            // Fails only when no entity and no link has IdBanco 1, since PesquisarBanco fetches
            // only such items and would have nothing to return.
            if (Board.GetEntidadesVisuais().Count(ent => ent.Entidade.IdBanco == 1) == 0)
            {
                if (Board.GetLigacoesVisuais().Count(lig => lig.Ligacao.IdBanco == 1) == 0)
                {
                    CbMessageBox.Show(Lang.Message("Defina_pelo_menos_um_item_como_saida_da_pesquisa_antes_de_executar_a_pesquisa"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Irá validar a quantidade de grupos que estão na pesquisa. Se houver mais de um grupo, será retornado false.
        /// Todos os objetos de uma pesquisa visual precisam estar ligados entre si. Não podem existir itens desconexos.
        /// </summary>
        /// <returns></returns>
        private bool ValidarGruposNaPesquisa()
        {
            // Only entities of type Icone are grouped; more than one group means some icons are
            // not connected through links. A board with no icon entities gives zero groups and
            // passes.
            var grupoEntidades = SepararEntidadesEmGrupos(Board, TipoEntidade.Icone);
            if (grupoEntidades.Count > 1)
            {
                CbMessageBox.Show(Lang.Message("As_entidades_da_pesquisa_devem_estar_ligadas_de_maneira_que_somente_um_grupo_seja_formado"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Irá validar a quantidade de Condições que estão na pesquisa. Se não houver nenhuma Condição, será retornado false.
        /// Pesquisas somente com entidades e ligação, sem pontuação (Condições do tipo Atributo, Soma), é considerada uma pesquisa inválida.
        /// </summary>
        /// <returns></returns>
        private bool ValidarCondicoesNaPesquisa()
        {
            // Any condition counts here, whatever its type.
            if (Condicoes.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("A_Pesquisa_Pontuada_exige_que_pelo_menos_um_dos_itens_tenha_uma_pontuacao_associada_Insira_pontuacoes_para_um_ou_mais_itens_antes_de_executar_a_pesquisa"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Valida se a Pesquisa Visual possui alguma Condição de Conjunto. Caso a Pesquisa possua, valida se a Base de Dados Temporária foi selecionada para ser pesquisada.
        /// </summary>
        /// <returns></returns>
        private bool ValidarCondicoesDeConjuntos()
        {
            //Validação de pesquisas com conjuntos na base selecionada
            if (Condicoes.Any(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoConjunto))
            {
                // A set condition is refused whenever any temporary base is selected, even when
                // the main base is selected too; its subquery in
                // GerarCondicaoDeConjuntoParaObjetos reads the cbConjunto tables.
                if (App.ConfiguracaoCaseboard.BancosTemporarios.Any(ban => ban.SelecionadoSessaoCaseboard))
                {
                    CbMessageBox.Show(Lang.Message("Pesquisas_com_condicao_de_conjuntos_somente_podem_ser_realizadas_na_base_de_inteligencia_Selecione_somente_a_base_de_inteligencia_para_realizar_esta_pesquisa"), Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Verifica a quantidade de grupos que estão contidos no <c>Board</c>
        /// </summary>
        /// <param name="board">O <c>Board</c> que será verificado.</param>
        /// <param name="tipoEntidade">O tipo das entidades que serão agrupadas.</param>
        public List<List<EntidadeVisual>> SepararEntidadesEmGrupos(Board board, TipoEntidade tipoEntidade)
        {
            // Splits the board's entities of the given type into connected groups. Each
            // ListarGrupo call removes one group from the working copy, so the loop ends when the
            // copy is empty. Example: icons A and B linked and C alone give two groups, [A, B] and
            // [C].
            List<List<EntidadeVisual>> listaDeGrupos = new List<List<EntidadeVisual>>();

            // Copia a lista de entidade do BoardVirtual.
            List<EntidadeVisual> entidadesBoard = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == tipoEntidade).ToList();

            // Ends because every ListarGrupo call removes at least the first remaining entity.
            while (entidadesBoard.Count > 0)
            {
                // Cria uma lista para adicionar entidades para formar um grupo
                var lstGrupo = new List<EntidadeVisual>();

                // Recupera o grupo atual, o método já excluí as entidades que foram para o grupo 
                // da lista de entidade do DiagramaCase.
                lstGrupo = ListarGrupo(entidadesBoard);

                // Adiciona o grupo a lista de grupos.
                listaDeGrupos.Add(lstGrupo);
            }
                return listaDeGrupos;
        }

        /// <summary>
        /// Cria a lista que compôem um grupo
        /// </summary>
        /// <param name="entidadesBoard">Todas as entidades do <c>BoardVirtual</c></param>
        /// <returns>Retorna a lista do grupo criado.</returns>
        public static List<EntidadeVisual> ListarGrupo(List<EntidadeVisual> entidadesBoard)
        {
            // Lista que será retornada com o grupo de entidade que tem ligação.
            var lstGrupoEntidade = new List<EntidadeVisual>();

            // Lista que irá buscar as ligação de cada entidade pesquisada e incluir no grupo caso a entidade seja está presente nela
            var lstEntidadePesquisada = new List<EntidadeVisual>();

            // Adiciona a primeira entidade da lista nas listas.
            lstEntidadePesquisada.Add(entidadesBoard[0]);
            // Precondition: entidadesBoard is not empty, since its first element seeds the group;
            // the list passed in is changed by this method.
            lstGrupoEntidade.Add(entidadesBoard[0]);

            // Remove a primeira entidade da lista que contem todas as entidades
            entidadesBoard.Remove(entidadesBoard[0]);

            // Controla o While
            var adicionouEntidade = false;

            // Breadth-first walk: each pass collects the not yet grouped neighbours of the current
            // frontier, moves them into the group and out of entidadesBoard, and makes them the
            // next frontier; the loop stops after a pass adds nothing. Example: a chain A, B, C
            // seeded with A adds B, then C, then stops.
            do
            {
                //Lista de entidades pesquisadas que serão pesquisadas na segunda etapa do While
                var lstEntidadesA = new List<EntidadeVisual>();

                // Inicia a busca pelas entidades pesquisadas. Todas as entidades entidades que têm ligação,
                // serão adicionadas a lstEntidadesA para serem pesquisadas na segunda etapa do While
                lstEntidadePesquisada.ForEach(enVisual =>
                {
                    // Percore as ligações visuais da entidadeVisual contida dentro das ligações visuais de lstEntidadesPesquisada.
                    foreach (var ligVisual in enVisual.LigacoesVisuais)
                    {
                        // Verifica se a EntidadeA dessa entidadeVisual é a pesquisada, caso seja falso é porque é a EntidadeB.
                        if (ligVisual.Ligacao.EntidadeA.Guid != enVisual.Entidade.Guid)
                        {
                            // Verifica se a entidade contida na ligação visual está contida na lista de entidades do BoardVirtual,
                            // e se já não foi adicionada em lstEntidadesA, caso não, adiciona a entidade à lstEntidadesA
                            if (entidadesBoard.Contains(ligVisual.EntidadeVisualA) && !lstEntidadesA.Contains(ligVisual.EntidadeVisualA))
                            {
                                // The far end is whichever side of the link does not share the
                                // current entity's Guid. It is taken only if it is still in
                                // entidadesBoard, which excludes entities already grouped and
                                // those of another type, and only once per pass.
                                lstEntidadesA.Add(ligVisual.EntidadeVisualA);
                            }
                        }
                        else
                        {
                            // Verifica se a entidade contida na ligação visual está contida na lista de entidades do BoardVirtual,
                            // e se já não foi adicionada em lstEntidadesA, caso não, adiciona a entidade à lstEntidadesA
                            if (ligVisual.Ligacao.EntidadeB.Guid != enVisual.Entidade.Guid)
                            {
                                // A link whose two ends both carry the current entity's Guid adds
                                // nothing.
                                if (entidadesBoard.Contains(ligVisual.EntidadeVisualB) && !lstEntidadesA.Contains(ligVisual.EntidadeVisualB))
                                {
                                    lstEntidadesA.Add(ligVisual.EntidadeVisualB);
                                }
                            }
                        }
                    }
                });

                //Limpa a lista de entidades pesquisada. Pois, todas as entidades já foram pesquisadas.
                lstEntidadePesquisada.Clear();

                // Zera a variável caso não tenha adicionado nenhuma entidade ao grupo na etapa anterior.
                adicionouEntidade = false;

                // Adiciona as entidades na lstGrupoEntidade
                foreach (var enVisual in lstEntidadesA)
                {
                    //Adiciona entidade visual nas listas de grupos.
                    lstEntidadePesquisada.Add(enVisual);
                    // Entities found in this pass join the group and become the frontier of the
                    // next pass.
                    lstGrupoEntidade.Add(enVisual);

                    // Remove a entidade visual da lista de entidades do BoardVirtual
                    entidadesBoard.Remove(enVisual);

                    // Atribui true para a variável para continuar no While, retornando para a primeira etapa.
                    adicionouEntidade = true;
                }
                // Inicia a segunda etapa do While caso tenha adicionado alguma entidade ao grupo criado.
            }
            while (adicionouEntidade);

            // The returned group always contains at least the seed entity.
            return lstGrupoEntidade;
        }

        /// <summary>
        /// Irá atualizar o Treeview das Bases Integradas que estão conectadas na sessão atual.
        /// </summary>
        public void AtualizarBasesIntegradasConectadas()
        {
            // Syncs the checkboxes under integrated-base nodes with App.ConexoesBasesIntegradas.
            // Every top-level Tag is cast to Ferramenta, and First throws when an item's ID is no
            // longer among the connections.
            foreach (var tviConexoes in tvConexoes.Items.OfType<TreeViewItem>().Where(tvi => (Ferramenta)tvi.Tag == Ferramenta.BasesIntegradas).ToList())
            {
                foreach (var tviBaseIntegrada in tviConexoes.Items.OfType<UCTreeViewItemCheckBox>().ToList())
                {
                    int idBaseIntegrada = (int)tviBaseIntegrada.Tag;
                    if (App.ConexoesBasesIntegradas.First(bas => bas.ID == idBaseIntegrada).SelecionadoSessaoCaseboard)
                    {
                        tviBaseIntegrada.ckSelecionar.IsChecked = true;
                    }
                    else
                    {
                        tviBaseIntegrada.ckSelecionar.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Irá atualizar o Treeview dos Bancos Temporários que estão conectados na sessão atual.
        /// </summary>
        public void AtualizarBancosTemporariosConectados()
        {
            // Same sync for temporary banks, reading each item's Tag as the bank ID; First throws
            // when a bank shown in the tree is no longer configured.
            foreach (var tviConexoes in tvConexoes.Items.OfType<TreeViewItem>().Where(tvi => (Ferramenta)tvi.Tag == Ferramenta.BancoTemporario).ToList())
            {
                foreach (var tviBancoTemporario in tviConexoes.Items.OfType<UCTreeViewItemCheckBox>().ToList())
                {
                    int idBancoTemporario = (int)tviBancoTemporario.Tag;
                    // Setting IsChecked to a different value raises Checked or Unchecked, whose
                    // handler CkSelecionarConexaoBancoTemporario_Checked writes the same value
                    // back to the bank.
                    if (App.ConfiguracaoCaseboard.BancosTemporarios.First(bas => bas.ID == idBancoTemporario).SelecionadoSessaoCaseboard)
                    {
                        tviBancoTemporario.ckSelecionar.IsChecked = true;
                    }
                    else
                    {
                        tviBancoTemporario.ckSelecionar.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Irá pesquisar um banco de dados. Caso o parâmetro seja null, a caseboard será pesquisada
        /// </summary>
        /// <param name="bancoTemporario">Banco de dados temporário que será pesquisado</param>
        public (List<Entidade> entidadesResultadosBusca, List<Ligacao> ligacoesResultadosBusca) PesquisarBanco(BancoTemporario bancoTemporario = null)
        {
            // Returns the output entities and links of one data source, the main base when
            // bancoTemporario is null. The SELECT has, per entity visual then per link visual, one
            // ID column followed by one score column per field condition; arrayIds maps each
            // object Guid to its ID column's position. Example: entity P with one condition,
            // entity Q with none and link L with one give columns P.ID, P score, Q.ID, L.ID, L
            // score, and arrayIds P 0, Q 2, L 3.
            var lstRetornoEntidades = new List<Entidade>();
            var lstRetornoDBEntidade = new List<Entidade>();
            var lstRetornoLigacoes = new List<Ligacao>();

            try
            {
                // One entry per ID column in the order they are added, Entidade or Ligacao;
                // AplicarSegmentacaoAosResultados indexes it by result column number to pick the
                // permission lookup.
                var nomeColuna = new List<string>(); //Entidade ou Ligacao
                var nomeTabelaPesquisada = new List<string>();
                // Aliases already placed in the FROM clause; it decides how each later link is
                // joined.
                var guidEntidadesClausulaFrom = new List<string>();
                var guidEntidades = new List<string>();
                string nomeTabela, nomeTabelaClausulaFrom, guidEntidade, guidEntidadeFrom, guidEntidadePesquisada, guidLigacao, nomeTabelaLigacao;

                //Hashtable que indica qual coluna é a do IdEntidade/guid/guidLigacao. Utilizado depois para realizar a somatória da pontuação dos resultados.
                var arrayIds = new Hashtable();

                List<EntidadeVisual> entidadesVisualPesquisa = Board.GetEntidadesVisuais();
                DataTable dtResultados;
                // True until the first item is written; it is reset before the FROM clause and
                // reused there for the first link.
                bool whereVazioParaArgumento = true;
                // DISTINCT keeps each combination of IDs and scores only once.
                string query = "SELECT DISTINCT ";
                int idxUltimaCondicaoColuna = 0;
                for (int i = 0; i < entidadesVisualPesquisa.Count; i++)
                {
                    var entidadeVisualPesquisa = entidadesVisualPesquisa[i];
                    guidEntidade = entidadeVisualPesquisa.Entidade.Guid;
                    nomeColuna.Add("Entidade");
                    nomeTabelaPesquisada.Add(entidadeVisualPesquisa.Entidade.EntidadeModelo.NomeTabelaBanco);
                    guidEntidades.Add(entidadeVisualPesquisa.Entidade.Guid);

                    //O foreach é usado principalmente para atualizar o argumento SELECT da query que será feita para o banco de dados. Ficará algo como SELECT DISTINCT entidades.ID, ...
                    //Adiciona na hashtable a chamada da tabela e a posição correspondente a unidade que acabou de ser adicionada
                    arrayIds[entidadeVisualPesquisa.Entidade.Guid] = idxUltimaCondicaoColuna;
                    // The counter advances once per column written, so the positions kept in
                    // arrayIds match the result's column order.
                    idxUltimaCondicaoColuna++;

                    // Three cases avoid a doubled or missing comma: the first column has none,
                    // text ending in a comma and space left by a score column needs none, and
                    // anything else needs one.
                    if (whereVazioParaArgumento)
                    {
                        // Each visual's Guid is its quoted alias, so one table can take part
                        // several times, once per visual.
                        query += "\"" + guidEntidade + "\"" + ".ID";
                        whereVazioParaArgumento = false;
                    }
                    else if (query.Substring(query.Length - 2) == ", ")
                        query += "\"" + guidEntidade + "\"" + ".ID";
                    else
                        query += ", " + "\"" + guidEntidade + "\"" + ".ID";

                    // Only field conditions become score columns, matched by ObjetoGuid; sum,
                    // count and set conditions add none here.
                    var lstCondicoes = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo && cond.ObjetoGuid == entidadeVisualPesquisa.Entidade.Guid);
                    if (lstCondicoes.Count() > 0)
                        query += ", ";
                    foreach (var condicao in lstCondicoes)
                    {
                        // Every score column text ends with a comma and space, which the comma
                        // handling around it relies on.
                        query += GerarColunaDePontuacaoParaObjetos(condicao, bancoTemporario != null);
                        idxUltimaCondicaoColuna++;
                    }
                }
                // Strips the trailing separator left by the last entity's score columns.
                if (query.Substring(query.Length - 2) == ", ")
                    query = query.Substring(0, query.Length - 2);

                List<LigacaoVisual> ligacoesVisuaisPesquisa = Board.GetLigacoesVisuais();
                foreach (LigacaoVisual ligacaoVisualPesquisa in ligacoesVisuaisPesquisa)
                {
                    // A link's alias is its Guid plus lig and stands for its row in cbLigacoes.
                    guidLigacao = ligacaoVisualPesquisa.Ligacao.Guid + "lig";
                    nomeColuna.Add("Ligacao");
                    nomeTabelaPesquisada.Add(ligacaoVisualPesquisa.Ligacao.LigacaoModelo.NomeTabelaBanco);
                    guidEntidades.Add(ligacaoVisualPesquisa.Ligacao.Guid);

                    //O foreach é usado principalmente para atualizar o argumento SELECT da query que será feita para o banco de dados. Ficará algo como SELECT DISTINCT entidades.ID[, ...]
                    //Adiciona na hashtable a chamada da tabela e a posição correspondente a unidade que acabou de ser adicionada
                    arrayIds[ligacaoVisualPesquisa.Ligacao.Guid] = idxUltimaCondicaoColuna;
                    idxUltimaCondicaoColuna++;

                    if (whereVazioParaArgumento)
                    {
                        query += "\"" + guidLigacao + "\"" + ".ID";
                        whereVazioParaArgumento = false;
                    }
                    else if (query.Substring(query.Length - 2) == ", ")
                        query += "\"" + guidLigacao + "\"" + ".ID";
                    else
                        query += ", " + "\"" + guidLigacao + "\"" + ".ID";

                    var lstCondicoes = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo && cond.ObjetoGuid == ligacaoVisualPesquisa.Ligacao.Guid);
                    if (lstCondicoes.Count() > 0)
                        query += ", ";
                    foreach (var condicao in lstCondicoes)
                    {
                        query += GerarColunaDePontuacaoParaObjetos(condicao, bancoTemporario != null);
                        idxUltimaCondicaoColuna++;
                    }
                }
                // Strips the trailing separator of the last link's score columns, leaving a clean
                // column list before FROM.
                if (query.Substring(query.Length - 2) == ", ")
                    query = query.Substring(0, query.Length - 2);

                query += " FROM ";
                whereVazioParaArgumento = true;

                // With no links the FROM holds just the first entity's table under its alias, the
                // single-icon case that ValidarGruposNaPesquisa lets through.
                if (ligacoesVisuaisPesquisa.Count == 0 && entidadesVisualPesquisa.Count > 0)
                {
                    nomeTabela = entidadesVisualPesquisa.First().Entidade.EntidadeModelo.NomeTabelaBanco;
                    guidEntidade = entidadesVisualPesquisa.First().Entidade.Guid;
                    query += nomeTabela + " " + "\"" + guidEntidade + "\"";
                }

                // The inner loop removes each link after handling it and steps its index back, so
                // one pass empties the list and the while ends; links are joined in board order.
                while (ligacoesVisuaisPesquisa.Count > 0)
                {
                    for (int i = 0; i < ligacoesVisuaisPesquisa.Count; i++)
                    {
                        // EntidadeVisualA is taken as the from side and EntidadeVisualB as the
                        // searched side, with their table names looked up from the board's entity
                        // visuals by Guid.
                        guidEntidadeFrom = ligacoesVisuaisPesquisa[i].EntidadeVisualA.Entidade.Guid;
                        guidEntidadePesquisada = ligacoesVisuaisPesquisa[i].EntidadeVisualB.Entidade.Guid;
                        guidLigacao = ligacoesVisuaisPesquisa[i].Ligacao.Guid + "lig";

                        nomeTabela = entidadesVisualPesquisa.Where(ent => ent.Entidade.Guid == ligacoesVisuaisPesquisa[i].EntidadeVisualA.Entidade.Guid)
                                                            .FirstOrDefault().Entidade.EntidadeModelo.NomeTabelaBanco;
                        nomeTabelaClausulaFrom = entidadesVisualPesquisa.Where(ent => ent.Entidade.Guid == ligacoesVisuaisPesquisa[i].EntidadeVisualB.Entidade.Guid)
                                                            .FirstOrDefault().Entidade.EntidadeModelo.NomeTabelaBanco;

                        nomeTabelaLigacao = ligacoesVisuaisPesquisa[i].Ligacao.LigacaoModelo.NomeTabelaBanco;

                        // The first link opens the FROM with its A table, joins the cbLigacoes row
                        // touching it at either end, then joins the B table. Either end matches
                        // because a stored link row may hold the two entities in either order.
                        if (whereVazioParaArgumento)
                        {
                            query += nomeTabela + " " + "\"" + guidEntidadeFrom + "\"";
                            query += " INNER JOIN cbLigacoes " + "\"" + guidLigacao + "\"";
                            query += " ON (\"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            query += " OR \"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";

                            // When both ends use the same table, the second join pairs the aliases
                            // with opposite ends, A to EntidadeAID and B to EntidadeBID or the
                            // reverse; otherwise both aliases could match the same end and pair a
                            // row with itself.
                            if (nomeTabela == nomeTabelaClausulaFrom)
                            {
                                query += " INNER JOIN " + nomeTabelaClausulaFrom + " \"" + guidEntidadePesquisada + "\"";
                                query += " ON ((\"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                query += " AND \"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                                query += " OR (\"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                query += " AND \"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeBID))";
                            }
                            else
                            {
                                // With different tables the B alias only has to match either end
                                // of the link row.
                                query += " INNER JOIN " + nomeTabelaClausulaFrom + " " + "\"" + guidEntidadePesquisada + "\"";
                                query += " ON (\"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                query += " OR \"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                            }

                            guidEntidadesClausulaFrom.Add(guidEntidadeFrom);
                            guidEntidadesClausulaFrom.Add(guidEntidadePesquisada);

                            whereVazioParaArgumento = false;
                        }
                        else if (guidEntidadesClausulaFrom.Contains(guidEntidadeFrom))
                        {
                            // A link whose A alias is already in FROM is joined to it through a
                            // new cbLigacoes alias.
                            query += " INNER JOIN cbLigacoes " + "\"" + guidLigacao + "\"";
                            query += " ON (\"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            query += " OR \"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";

                            // When B is also already present the link closes a cycle, so B is tied
                            // to the link by an extra condition on the same join instead of
                            // joining its table again.
                            if (guidEntidadesClausulaFrom.Contains(guidEntidadePesquisada))
                            {
                                query += " AND (\"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                query += " OR \"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                            }
                            else
                            {
                                if (nomeTabela == nomeTabelaClausulaFrom)
                                {
                                    query += " INNER JOIN " + nomeTabelaClausulaFrom + " " + "\"" + guidEntidadePesquisada + "\"";
                                    query += " ON ((\"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                    query += " AND \"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                                    query += " OR (\"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                    query += " AND \"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeBID))";
                                }
                                else
                                {
                                    query += " INNER JOIN " + nomeTabelaClausulaFrom + " " + "\"" + guidEntidadePesquisada + "\"";
                                    query += " ON (\"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                    query += " OR \"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                                }

                                // Otherwise B's table is joined and its alias recorded for later
                                // links.
                                guidEntidadesClausulaFrom.Add(guidEntidadePesquisada);
                            }
                        }
                        else if (guidEntidadesClausulaFrom.Contains(guidEntidadePesquisada))
                        {
                            // Mirror case: only B is present, so the link is anchored on B and A's
                            // table is joined.
                            query += " INNER JOIN cbLigacoes " + "\"" + guidLigacao + "\"";
                            query += " ON (\"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                            query += " OR \"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";

                            if (nomeTabela == nomeTabelaClausulaFrom)
                            {
                                query += " INNER JOIN " + nomeTabelaClausulaFrom + " " + "\"" + guidEntidadeFrom + "\"";
                                query += " ON ((\"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                query += " AND \"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                                query += " OR (\"" + guidEntidadePesquisada + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                query += " AND \"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeBID))";
                            }
                            else
                            {
                                // nomeTabela is A's table, joined under A's alias.
                                query += " INNER JOIN " + nomeTabela + " " + "\"" + guidEntidadeFrom + "\"";
                                query += " ON (\"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeAID";
                                query += " OR \"" + guidEntidadeFrom + "\".ID = \"" + guidLigacao + "\".EntidadeBID)";
                            }

                            // Records A's alias so later links can attach to it.
                            if (!guidEntidadesClausulaFrom.Contains(guidEntidadeFrom))
                                guidEntidadesClausulaFrom.Add(guidEntidadeFrom);
                        }

                        // When some condition targets this link and its model has its own table,
                        // that table is joined by ID to the cbLigacoes row, under an alias made by
                        // adding a further lig suffix to the link's alias.
                        if (Condicoes.Any(cond => cond.ObjetoGuid == ligacoesVisuaisPesquisa[i].Ligacao.Guid) && !string.IsNullOrEmpty(nomeTabelaLigacao))
                        {
                            query += " INNER JOIN " + nomeTabelaLigacao + " " + "\"" + guidLigacao + "lig" + "\"";
                            query += " ON \"" + guidLigacao + "\".ID = \"" + guidLigacao + "lig" + "\".ID ";
                        }

                        // Removing the handled link and stepping the index back keeps the next
                        // link from being skipped.
                        ligacoesVisuaisPesquisa.RemoveAt(i);
                        i--;
                    }
                }

                // These counts decide whether and where WHERE is written. Example: two field
                // conditions and one set condition give WHERE c1 OR c2 OR s1; only set conditions
                // give WHERE s1.
                int idxCondicaoObjeto = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).Count();
                int idxCondicaoObjetoConjunto = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoConjunto).Count();
                if (idxCondicaoObjeto > 0)
                    query += " WHERE ";

                // Estrutura da cláusula WHERE,   todas as condições de objetos  OR  todas as condições de conjunto
                List<PesquisaVisualCondicao> lstCondicoesObjetos = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).ToList();
                // Field conditions are ORed, so a row is kept when any one of them holds; the CASE
                // columns then give points only for the conditions that match, and the scoring
                // sums those.
                bool firstConditionObjeto = true;
                foreach (PesquisaVisualCondicao condicao in lstCondicoesObjetos)
                {
                    if (!firstConditionObjeto)
                    {
                        query += " OR ";
                    }

                    query += GerarCondicaoParaObjetos(condicao, bancoTemporario != null);
                    firstConditionObjeto = false;
                }

                List<PesquisaVisualCondicao> lstCondicoesConjuntos = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoConjunto).ToList();
                bool firstConditionConjunto = true;
                // WHERE is written here only when there were no field conditions; when both kinds
                // exist, the first set condition is prefixed with OR.
                if (idxCondicaoObjeto == 0 && idxCondicaoObjetoConjunto > 0)
                {
                    query += " WHERE ";
                }
                else if (idxCondicaoObjeto > 0 && idxCondicaoObjetoConjunto > 0)
                {
                    firstConditionConjunto = false;
                }
                foreach (PesquisaVisualCondicao condicao in lstCondicoesConjuntos)
                {
                    if (!firstConditionConjunto)
                    {
                        query += " OR ";
                    }

                    query += GerarCondicaoDeConjuntoParaObjetos(condicao);
                    firstConditionConjunto = false;
                }

                dtResultados = new DataTable();
                if (bancoTemporario == null)
                {
                    // The main base query goes through PesquisaVisualPontuadaBO with the user,
                    // tool and machine IP on the configured connection; a non-empty result is then
                    // trimmed by the user's segmentation rules.
                    dtResultados = PesquisaVisualPontuadaBO.ExecutarPesquisaVisual(query, App.UsuarioLogado, Ferramenta.PesquisaPontuada, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                    // Verifica se na pesquisa retornou algo antes de tentar aplicar a segmentação.
                    if (dtResultados.Rows.Count > 0)
                    {
                        // Irá aplicar as regras de segmentação do usuário em cima do resultado de cada tabela que participa da pesquisa.
                        AplicarSegmentacaoAosResultados(dtResultados, nomeColuna);
                    }
                }
                else
                {
                    // A temporary bank is queried through BancoTemporarioBO and gets no
                    // segmentation step; its conditions were generated in SQLite form.
                    dtResultados = BancoTemporarioBO.Pesquisa(query, App.UsuarioLogado, bancoTemporario);
                }

                //Agora iremos fazer a busca apenas no arquivo do resultado da busca no banco de dados.
                //Irão construir a estrutura dos resultados a serem apresentados na tela de saida de dados de uma pesquisa visual.
                //Busca as entidades e ligações do banco de dados contidas no arquivo resposta da busca SQL realizada acima.

                //Primeiro busca entidades no resultado da pesquisa SQL
                entidadesVisualPesquisa = Board.GetEntidadesVisuais();

                // Only output entities, IdBanco 1, are fetched; each one's IDs are read from its
                // own column in every result row.
                foreach (EntidadeVisual entidadeBuscaVisual in entidadesVisualPesquisa)
                {
                    if (entidadeBuscaVisual.Entidade.IdBanco == 1)
                    {
                        //Verifica se há resultado de busca nessa entidade.
                        int colunaEntidade = (int)arrayIds[entidadeBuscaVisual.Entidade.Guid];
                        // IDs come from the column whose position arrayIds recorded for this
                        // visual while the SELECT was built.
                        List<long> listaIds = dtResultados.Rows.Cast<DataRow>().Select(row => Convert.ToInt64(row[colunaEntidade])).ToList();
                        if (listaIds.Count > 0)
                        {
                            var entidadesbancoDestino = new List<Entidade>();
                            // The main base fetch gets distinct IDs; a temporary bank fetch gets
                            // the list as read, duplicates included.
                            if (bancoTemporario == null)
                            {
                                entidadesbancoDestino = EntidadeBO.RecuperaEntidadesPelosIDs(entidadeBuscaVisual.Entidade.EntidadeModelo, listaIds.Distinct().ToList(), App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);
                            }
                            else
                            {
                                entidadesbancoDestino = BancoTemporarioBO.GetEntidadesPeloID(listaIds, entidadeBuscaVisual.Entidade.EntidadeModelo, App.UsuarioLogado, bancoTemporario);
                            }
                            // Results of several output visuals accumulate; duplicates are removed
                            // right after the loop.
                            lstRetornoEntidades = lstRetornoEntidades.Concat(entidadesbancoDestino).ToList();
                        }
                    }
                }

                //Remove entidades duplicadas da lstRetornoEntidades
                lstRetornoEntidades = lstRetornoEntidades.Distinct().ToList();

                //Catalogando entidades que ja foram incluídas na lstRetornoBusca
                List<string> listaEntidadesJaIncluidas = new List<string>();

                //Depois busca ligações no resultado da pesquisa SQL
                ligacoesVisuaisPesquisa = Board.GetLigacoesVisuais();
                // Output links are fetched the same way, and their endpoint entities are loaded as
                // well so the links can be built with them.
                foreach (LigacaoVisual ligacaoVisualPesquisa in ligacoesVisuaisPesquisa)
                {
                    List<long> listaIds = new List<long>(),
                              listaIdsEntidadeA = new List<long>(), //Para
                              listaIdsEntidadeB = new List<long>(); // buscar as entidades dessas ligações
                    if (ligacaoVisualPesquisa.Ligacao.IdBanco == 1)
                    {
                        var entidadeVisualPesquisadaA = ligacaoVisualPesquisa.EntidadeVisualA; //Entidade visual mais a esquerda
                        var entidadeVisualPesquisadaB = ligacaoVisualPesquisa.EntidadeVisualB; //Entidade visual mais a direita

                        int colunaLigacao = (int)arrayIds[ligacaoVisualPesquisa.Ligacao.Guid];
                        // -1 means the end is not read; an end is read at most once per entity
                        // visual across all links, tracked by Guid in listaEntidadesJaIncluidas,
                        // and only when the Destacado test passes.
                        int colunaEntidadeA = -1, colunaEntidadeB = -1;

                        if (!entidadeVisualPesquisadaA.Destacado && !listaEntidadesJaIncluidas.Contains(entidadeVisualPesquisadaA.Entidade.Guid))
                        {
                            colunaEntidadeA = (int)arrayIds[entidadeVisualPesquisadaA.Entidade.Guid];
                            listaEntidadesJaIncluidas.Add(entidadeVisualPesquisadaA.Entidade.Guid);
                        }

                        if (!entidadeVisualPesquisadaA.Destacado && !listaEntidadesJaIncluidas.Contains(entidadeVisualPesquisadaB.Entidade.Guid))
                        {
                            colunaEntidadeB = (int)arrayIds[entidadeVisualPesquisadaB.Entidade.Guid];
                            listaEntidadesJaIncluidas.Add(entidadeVisualPesquisadaB.Entidade.Guid);
                        }

                        // One ID per row is collected for the link and for each end being read.
                        foreach (DataRow row in dtResultados.Rows)
                        {
                            //Recuperando ids de ligações
                            listaIds.Add(Convert.ToInt64(row[colunaLigacao]));

                            if (colunaEntidadeA >= 0)
                            {
                                //Recuperando ids de entidade A
                                listaIdsEntidadeA.Add(Convert.ToInt64(row[colunaEntidadeA]));
                            }

                            if (colunaEntidadeB >= 0)
                            {
                                //Recuperando ids de entidade B
                                listaIdsEntidadeB.Add(Convert.ToInt64(row[colunaEntidadeB]));
                            }
                        }

                        // Endpoint entities go to lstRetornoDBEntidade, kept apart from
                        // lstRetornoEntidades so that only output entities are returned, while the
                        // link fetch below still receives both.
                        if (listaIdsEntidadeA.Count > 0)
                        {
                            // Buscando as entidades no banco de dados
                            List<Entidade> entidadesBancoEntidadeA = EntidadeBO.RecuperaEntidadesPelosIDs(entidadeVisualPesquisadaA.Entidade.EntidadeModelo, listaIdsEntidadeA.Distinct().ToList(), App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);

                            // Adicionando as entidades na lista de resultado
                            lstRetornoDBEntidade = lstRetornoDBEntidade.Concat(entidadesBancoEntidadeA).ToList();
                        }

                        if (listaIdsEntidadeB.Count > 0)
                        {
                            // Buscando as entidades no banco de dados
                            List<Entidade> entidadesBancoEntidadeB = EntidadeBO.RecuperaEntidadesPelosIDs(entidadeVisualPesquisadaB.Entidade.EntidadeModelo, listaIdsEntidadeB.Distinct().ToList(), App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);

                            // Adicionando as entidades na lista de resultado
                            lstRetornoDBEntidade = lstRetornoDBEntidade.Concat(entidadesBancoEntidadeB).ToList();
                        }

                        // RecuperaLigacoesPelosIDs receives the IDs as comma-joined text plus the
                        // union of output and endpoint entities; Union drops duplicates by their
                        // equality.
                        if (listaIds.Count > 0)
                        {
                            //Faz a busca das Ligações no resultado da pesquisa SQL
                            List<Ligacao> ligacaobancoLigacao = LigacaoBO.RecuperaLigacoesPelosIDs(ligacaoVisualPesquisa.Ligacao.LigacaoModelo,
                                                                                                   string.Join(",", listaIds), lstRetornoEntidades.Union(lstRetornoDBEntidade).ToList(),
                                                                                                   App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                            //Deposita na lista de ligações
                            lstRetornoLigacoes = lstRetornoLigacoes.Concat(ligacaobancoLigacao).ToList();
                        }
                    }
                }

                // Scores are computed only for the first output entity visual and the first output
                // link visual, each against its own ID column.
                EntidadeVisual entidadeVisualPesquisada = Board.GetEntidadesVisuais().FirstOrDefault(ent => ent.Entidade.IdBanco == 1);
                if (entidadeVisualPesquisada != null)
                {
                    int ptrIdEntidade = (int)arrayIds[entidadeVisualPesquisada.Entidade.Guid];
                    SomarPontuacaoEntidades(entidadeVisualPesquisada, lstRetornoEntidades, ptrIdEntidade, dtResultados, arrayIds, bancoTemporario);
                }

                LigacaoVisual ligacaoVisualPesquisada = Board.GetLigacoesVisuais().FirstOrDefault(lig => lig.Ligacao.IdBanco == 1);
                if (ligacaoVisualPesquisada != null)
                {
                    int ptrIdLigacao = (int)arrayIds[ligacaoVisualPesquisada.Ligacao.Guid];
                    SomarPontuacaoLigacoes(ligacaoVisualPesquisada, lstRetornoLigacoes, ptrIdLigacao, dtResultados, arrayIds, bancoTemporario);
                }
            }
            catch (Exception ex)
            {
                // The search runs on the worker thread, so the message box is shown on the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() => CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro)));
            }

            // After an error the lists hold whatever was gathered before it, possibly nothing, and
            // are still returned.
            return (lstRetornoEntidades, lstRetornoLigacoes);
        }

        /// <summary>
        /// Irá pesquisar os bancos de dados temporário de acordo com a pesquisa visual
        /// </summary>
        /// <param name="entidadesResultadoBusca">A lista com o resultado que será exibido na saída de dados</param>
        /// <param name="ligacoesResultadoBusca">A lista com o resultado que será exibido na saída de dados</param>
        private void PesquisarBancosTemporarios(List<Entidade> entidadesResultadoBusca, List<Ligacao> ligacoesResultadoBusca)
        {
            // Each selected bank is queried separately with the same board, and its results are
            // appended to the lists the worker will show.
            foreach (var bancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios.Where(ban => ban.SelecionadoSessaoCaseboard))
            {
                // Names the bank being searched in the progress label.
                worker.ReportProgress(1, Lang.Message("Pesquisando_nos_bancos_temporarios") + ": " + bancoTemporario.Nome);
                var entidadesResultadoBuscaTemporario = new List<Entidade>();
                var ligacoesResultadoBuscaTemporario = new List<Ligacao>();
                var resultadosBusca = PesquisarBanco(bancoTemporario);
                entidadesResultadoBuscaTemporario = resultadosBusca.entidadesResultadosBusca;
                ligacoesResultadoBuscaTemporario = resultadosBusca.ligacoesResultadosBusca;

                entidadesResultadoBusca.AddRange(entidadesResultadoBuscaTemporario);
                ligacoesResultadoBusca.AddRange(ligacoesResultadoBuscaTemporario);
            }
        }

        /// <summary>
        /// Builds one WHERE predicate for a field condition. The alias is the entity's Guid; for a
        /// link it is the Guid plus lig when the attribute belongs to the link model, the bare Guid
        /// when it is a default link attribute, and empty when neither matches. The column name
        /// comes from GetNomeCampoCondicao.
        /// </summary>
        private string GerarCondicaoParaObjetos(PesquisaVisualCondicao condicao, bool bancoTemporario)
        {
            string guidObjeto = "";

            string nomeCampo = GetNomeCampoCondicao(condicao);
            // Temporary banks are always treated as SQLite; otherwise the analysis server's type
            // decides, and only Postgre gets ILIKE for case-insensitive text matching.
            var bancoDeDados = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;
            if (bancoTemporario)
            {
                bancoDeDados = BancoDeDados.SQLite;
            }
            string valor1 = "";
            string valor2 = "";

            var atributoModelo = default(AtributoModelo);

            if (condicao.Objeto is Entidade)
            {
                guidObjeto = ((Entidade)condicao.Objeto).Guid;
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }
            else if (condicao.Objeto is Ligacao)
            {
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    guidObjeto = ((Ligacao)condicao.Objeto).Guid + "lig";
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(somenteVisiveis: true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                    {
                        guidObjeto = ((Ligacao)condicao.Objeto).Guid;
                    }
                }
            }

            // Values are converted only when the attribute was found; otherwise they go into the
            // SQL as entered.
            if (atributoModelo != null)
            {
                valor1 = TransformarValorDeCondicao(atributoModelo, condicao.Valor1, bancoTemporario);
                valor2 = TransformarValorDeCondicao(atributoModelo, condicao.Valor2, bancoTemporario);
            }

            // For the list operator Valor1 is a file path, kept unescaped so that doubling quotes
            // cannot change the path GerarCondicaoParaLista opens.
            string caminhoLista = valor1;
            // Doubling single quotes keeps a value such as O'Neil from ending the literal early:
            // it becomes O''Neil.
            valor1 = EscaparValorSql(valor1);
            valor2 = EscaparValorSql(valor2);

            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                // Example: starts with Jo on Postgre gives alias.Nome ILIKE 'Jo%'; other databases
                // get LIKE, whose case rules depend on the database.
                case OperadorPesquisa.ComecaCom: //inicia com
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " ILIKE '" + valor1 + "%'";
                    }
                    else
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " LIKE '" + valor1 + "%'";
                    }
                case OperadorPesquisa.Contem: //contém
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " ILIKE '%" + valor1 + "%'";
                    }
                    else
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " LIKE '%" + valor1 + "%'";
                    }
                // On Postgre inequality is NOT ILIKE without wildcards, a case-insensitive not
                // equal; elsewhere it is <>.
                case OperadorPesquisa.DiferenteDe: //diferente
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " NOT ILIKE '" + valor1 + "'";
                    }
                    else
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " <> '" + valor1 + "'";
                    }
                // BETWEEN includes both bounds, and both values are quoted.
                case OperadorPesquisa.Entre: //intervalo
                    return "\"" + guidObjeto + "\"" + "." + nomeCampo + " BETWEEN '" + valor1 + "' AND '" + valor2 + "'";
                // The IN list is read from the file named by Valor1.
                case OperadorPesquisa.EstaNaLista: //lista
                    return "\"" + guidObjeto + "\"" + "." + nomeCampo + " IN (" + GerarCondicaoParaLista(caminhoLista) + ")";
                case OperadorPesquisa.EstaVazio: //nulo
                    return "\"" + guidObjeto + "\"" + "." + nomeCampo + " IS NULL";
                // On Postgre, text, memo and hyperlink attributes compare with ILIKE and others
                // with =; this path reads atributoModelo.Tipo, so the attribute must have been
                // found.
                case OperadorPesquisa.IgualA: //igual
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        if (atributoModelo.Tipo == TipoDeDado.Memorando || atributoModelo.Tipo == TipoDeDado.Texto
                            || atributoModelo.Tipo == TipoDeDado.Hiperlink || atributoModelo.Tipo == TipoDeDado.Hiperlink)
                        {
                            return "\"" + guidObjeto + "\"" + "." + nomeCampo + " ILIKE '" + valor1 + "'";

                        }
                        else
                        {
                            return "\"" + guidObjeto + "\"" + "." + nomeCampo + " = '" + valor1 + "'";
                        }
                    }
                    else
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " = '" + valor1 + "'";
                    }
                // All comparisons quote the value, so numbers and dates are written as string
                // literals; for temporary banks dates were already turned into tick counts.
                case OperadorPesquisa.MaiorQue: //maior que
                    return "\"" + guidObjeto + "\"" + "." + nomeCampo + " > '" + valor1 + "'";
                case OperadorPesquisa.MenorQue: //menor que
                    return "\"" + guidObjeto + "\"" + "." + nomeCampo + " < '" + valor1 + "'";
                case OperadorPesquisa.MaiorOuIgualA: //maior ou igual a
                    return "\"" + guidObjeto + "\"" + "." + nomeCampo + " >= '" + valor1 + "'";
                case OperadorPesquisa.MenorOuIgualA: //menor ou igual a
                    return "\"" + guidObjeto + "\"" + "." + nomeCampo + " <= '" + valor1 + "'";
                case OperadorPesquisa.NaoComecaCom: //não começa com
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " NOT ILIKE '" + valor1 + "%'";
                    }
                    else
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " NOT LIKE '" + valor1 + "%'";
                    }
                case OperadorPesquisa.NaoContem: //não contém
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " NOT ILIKE '%" + valor1 + "%'";
                    }
                    else
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " NOT LIKE '%" + valor1 + "%'";
                    }
                case OperadorPesquisa.NaoEstaVazio: //não nulo
                    return "\"" + guidObjeto + "\"" + "." + nomeCampo + " IS NOT NULL";
                case OperadorPesquisa.NaoTerminaCom: //não termina com
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " NOT ILIKE '%" + valor1 + "'";
                    }
                    else
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " NOT LIKE '%" + valor1 + "'";
                    }
                case OperadorPesquisa.TerminaCom: //termina com
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " ILIKE '%" + valor1 + "'";
                    }
                    else
                    {
                        return "\"" + guidObjeto + "\"" + "." + nomeCampo + " LIKE '%" + valor1 + "'";
                    }
                // An operator without a case yields an empty predicate.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds one score column for the SELECT: CASE WHEN predicate THEN the condition's
        /// Pontuacao ELSE 0 END, followed by a comma. Example: contains Silva on Nome worth 10,
        /// outside Postgre, gives CASE WHEN alias.Nome LIKE '%Silva%' THEN 10 ELSE 0 END. The
        /// predicates mirror GerarCondicaoParaObjetos, and SomarPontuacaoEntidades and
        /// SomarPontuacaoLigacoes add these columns up.
        /// </summary>
        private string GerarColunaDePontuacaoParaObjetos(PesquisaVisualCondicao condicao, bool bancoTemporario)
        {
            string guidObjeto = "";

            string sql = "CASE ";

            // The column name comes from RecuperarNomeCampo, which looks only at the object's
            // model attributes.
            string nomeCampo = RecuperarNomeCampo(condicao);
            BancoDeDados bancoDeDados;
            // Temporary banks are SQLite; otherwise the dialect comes from
            // App.ConfiguracaoCaseboard.ConexaoServidorAnalise.
            if (bancoTemporario)
            {
                bancoDeDados = BancoDeDados.SQLite;
            }
            else
            {
                bancoDeDados = App.ConfiguracaoCaseboard.ConexaoServidorAnalise.Tipo;
            }

            // A first alias comes from ObjetoGuid; a link adds lig unless VerificaLocalizacaoCampo
            // places the attribute among the defaults.
            if (condicao.Objeto is Entidade)
            {
                guidObjeto = condicao.ObjetoGuid;
            }
            else if (condicao.Objeto is Ligacao)
            {
                var retorno = VerificaLocalizacaoCampo(condicao);
                if (retorno == "Schema")
                {
                    guidObjeto = condicao.ObjetoGuid + "lig";
                }
                else if (retorno == "Padrão")
                {
                    guidObjeto = condicao.ObjetoGuid;
                }
            }

            string valor1 = "";
            string valor2 = "";

            var atributoModelo = default(AtributoModelo);

            // The alias is set again from the object itself; the earlier value stands only for a
            // link whose attribute matches neither model nor default attributes, where
            // VerificaLocalizacaoCampo's Schema default gave Guid plus lig.
            if (condicao.Objeto is Entidade)
            {
                guidObjeto = ((Entidade)condicao.Objeto).Guid;
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }
            else if (condicao.Objeto is Ligacao)
            {
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    guidObjeto = ((Ligacao)condicao.Objeto).Guid + "lig";
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(somenteVisiveis: true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                    {
                        guidObjeto = ((Ligacao)condicao.Objeto).Guid;
                    }
                }
            }

            if (atributoModelo != null)
            {
                valor1 = TransformarValorDeCondicao(atributoModelo, condicao.Valor1, bancoTemporario);
                valor2 = TransformarValorDeCondicao(atributoModelo, condicao.Valor2, bancoTemporario);
            }

            // The same unescaped path is kept for the list operator as in
            // GerarCondicaoParaObjetos.
            string caminhoLista = valor1;
            valor1 = EscaparValorSql(valor1);
            valor2 = EscaparValorSql(valor2);

            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                case OperadorPesquisa.ComecaCom:
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " ILIKE '" + valor1 + "%' THEN " + condicao.Pontuacao + " ";
                    }
                    else
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " LIKE '" + valor1 + "%' THEN " + condicao.Pontuacao + " ";
                    }
                    break;
                case OperadorPesquisa.Contem:
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " ILIKE '%" + valor1 + "%' THEN " + condicao.Pontuacao + " ";
                    }
                    else
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " LIKE '%" + valor1 + "%' THEN " + condicao.Pontuacao + " ";
                    }
                    break;
                case OperadorPesquisa.DiferenteDe:
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " NOT ILIKE '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    }
                    else
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " <> '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    }
                    break;
                case OperadorPesquisa.Entre:
                    sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " BETWEEN '" + valor1 + "' AND '" + valor2 + "' THEN " + condicao.Pontuacao + " ";
                    break;
                case OperadorPesquisa.EstaNaLista:
                    string condicaoCorrigida = GerarCondicaoParaLista(caminhoLista);
                    sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " IN (" + condicaoCorrigida + ") THEN " + condicao.Pontuacao + " ";
                    break;
                case OperadorPesquisa.EstaVazio:
                    sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " IS NULL THEN " + condicao.Pontuacao + " ";
                    break;
                // This Postgre branch reads atributoModelo.Tipo, so the attribute must have been
                // found.
                case OperadorPesquisa.IgualA:
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        if (atributoModelo.Tipo == TipoDeDado.Memorando || atributoModelo.Tipo == TipoDeDado.Texto
                            || atributoModelo.Tipo == TipoDeDado.Hiperlink || atributoModelo.Tipo == TipoDeDado.Hiperlink)
                        {
                            sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " ILIKE '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                        }
                        else
                        {
                            sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " = '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                        }
                    }
                    else
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " = '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    }
                    break;
                case OperadorPesquisa.MaiorQue:
                    sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " > '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    break;
                case OperadorPesquisa.MenorQue:
                    sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " < '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    break;
                case OperadorPesquisa.MaiorOuIgualA:
                    sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " >= '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    break;
                case OperadorPesquisa.MenorOuIgualA:
                    sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " <= '" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    break;
                case OperadorPesquisa.NaoComecaCom:
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " NOT ILIKE '" + valor1 + "%' THEN " + condicao.Pontuacao + " ";
                    }
                    else
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " NOT LIKE '" + valor1 + "%' THEN " + condicao.Pontuacao + " ";
                    }
                    break;
                case OperadorPesquisa.NaoContem:
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " NOT ILIKE '%" + valor1 + "%' THEN " + condicao.Pontuacao + " ";
                    }
                    else
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " NOT LIKE '%" + valor1 + "%' THEN " + condicao.Pontuacao + " ";
                    }
                    break;
                case OperadorPesquisa.NaoEstaVazio:
                    sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " IS NOT NULL THEN " + condicao.Pontuacao + " ";
                    break;
                case OperadorPesquisa.NaoTerminaCom:
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " NOT ILIKE '%" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    }
                    else
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " NOT LIKE '%" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    }
                    break;
                case OperadorPesquisa.TerminaCom:
                    if (bancoDeDados == BancoDeDados.Postgre)
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " ILIKE '%" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    }
                    else
                    {
                        sql += "WHEN \"" + guidObjeto + "\"" + "." + nomeCampo + " LIKE '%" + valor1 + "' THEN " + condicao.Pontuacao + " ";
                    }
                    break;
            }
            // ELSE 0 makes a row that fails the predicate add nothing, so each column holds either
            // the points or zero.
            sql += "ELSE 0 ";
            // Results are read by column position, not by this alias; the trailing comma and space
            // are what PesquisarBanco's comma handling expects.
            sql += "END AS " + "\"" + guidObjeto + Condicoes.First().Atributo?.ToString() + "\"" + ", ";
            return sql;
        }

        /// <summary>
        /// Returns the matching model attribute's name, null when the name is not in the model, and
        /// an empty string for any other object type.
        /// </summary>
        public string RecuperarNomeCampo(PesquisaVisualCondicao condicao)
        {
            if (condicao.Objeto is Entidade)
            {
                return ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome)?.Nome;
            }
            else if (condicao.Objeto is Ligacao)
            {
                return ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome)?.Nome;
            }

            return "";
        }

        /// <summary>
        /// Looks in the object's model attributes first, then in the visible default attributes; an
        /// empty string means neither has the name.
        /// </summary>
        private string GetNomeCampoCondicao(PesquisaVisualCondicao condicao)
        {
            string nomeCampo = "";

            var atributoModelo = default(AtributoModelo);
            if (condicao.Objeto is Entidade)
            {
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    nomeCampo = atributoModelo.Nome;
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(somenteVisiveis: true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                    {
                        nomeCampo = atributoModelo.Nome;
                    }
                }
            }
            else if (condicao.Objeto is Ligacao)
            {
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                {
                    nomeCampo = atributoModelo.Nome;
                }
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(somenteVisiveis: true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                    {
                        nomeCampo = atributoModelo.Nome;
                    }
                }
            }

            return nomeCampo;
        }

        /// <summary>
        /// Answers Schema when the attribute is in the object's model, Padrão when it is only a
        /// visible default attribute, and Schema again when neither has it.
        /// </summary>
        private string VerificaLocalizacaoCampo(PesquisaVisualCondicao condicao)
        {
            if (condicao.Objeto is Entidade)
            {
                if (((Entidade)condicao.Objeto).EntidadeModelo.Atributos.Where(atr => atr.Nome == condicao.Atributo.Nome).FirstOrDefault() != null)
                {
                    return "Schema";
                }
                else if (AtributoHelper.GetAtributosPadraoEntidade(somenteVisiveis: true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome) != null)
                {
                    return "Padrão";
                }
            }
            else if (condicao.Objeto is Ligacao)
            {
                if (((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.Where(atr => atr.Nome == condicao.Atributo.Nome).FirstOrDefault() != null)
                {
                    return "Schema";
                }
                else if (AtributoHelper.GetAtributosPadraoLigacao(somenteVisiveis: true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome) != null)
                {
                    return "Padrão";
                }
            }
            return "Schema";
        }

        /// <summary>
        /// Irá transformar o valor da condição de acordo com o banco de dados que será feita a pesquisa
        /// </summary>
        /// <param name="atributoModelo">O atributo usado para identificar o tipo de valor</param>
        /// <param name="condicaoValor">O valor atual da condição</param>
        /// <param name="BancoTemporario">Indica se a condição será usada em uma pesquisa em um banco de dados temporário</param>
        /// <returns></returns>
        private string TransformarValorDeCondicao(AtributoModelo atributoModelo, string condicaoValor, bool BancoTemporario)
        {
            // Adapts a value to the target database. For temporary banks, date and time values
            // become the DateTime tick count as text: 0001-01-02 parses to 864000000000. Yes and
            // no values become 1 or 0 there, and True or False for the main base.
            switch (atributoModelo.Tipo)
            {
                case TipoDeDado.DataHora:
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                    // The main base and empty values keep the text as entered.
                    if (BancoTemporario && !String.IsNullOrEmpty(condicaoValor))
                    {
                        DateTime conversao;
                        if (DateTime.TryParse(condicaoValor, out conversao))
                        {
                            return conversao.Ticks.ToString();
                        }

                        // An unparsable date throws; PesquisarBanco catches it and shows the
                        // message.
                        throw new Exception(Lang.Message("Erro_ao_converter_data_hora"));
                    }
                    break;
                case TipoDeDado.SimNao:
                    // Matching ignores case through ToUpper, so yes, Sim or v all count as true. A
                    // null value matches no case and passes through as null, and unknown text
                    // passes through unchanged.
                    switch (condicaoValor?.ToUpper())
                    {
                        case "SIM":
                        case "YES":
                        case "TRUE":
                        case "VERDADEIRO":
                        case "1":
                        case "T":
                        case "V":
                            if (BancoTemporario)
                                return "1";

                            return "True";
                        case "NÃO":
                        case "NAO":
                        case "NO":
                        case "FALSE":
                        case "FALSO":
                        case "0":
                        case "F":
                            if (BancoTemporario)
                                return "0";

                            return "False";
                    }
                    break;
            }

            // Every other type is returned untouched.
            return condicaoValor;
        }

        /// <summary>
        /// Gera a condição para os objetos selecionados na pesquisa visual
        /// </summary>
        /// <param name="caminhoArquivo">Path para o arquivo .txt com a lista</param>
        /// <returns>A condição já convertida para os objetos da pesquisa visual</returns>
        private string GerarCondicaoParaLista(string caminhoArquivo)
        {
            // Reads the file as Latin-1, one value per line, and returns the lines quoted and
            // comma-separated for an IN list. Example: lines a and O'Neil give 'a', 'O''Neil'. An
            // empty file returns an empty string; a missing file throws, which PesquisarBanco
            // catches.
            string condicao = "";

            using (StreamReader sr = new StreamReader(new FileStream(caminhoArquivo, FileMode.Open, FileAccess.Read), encoding: System.Text.Encoding.GetEncoding("ISO-8859-1")))
            {
                string s;
                int cont = 0;
                while ((s = sr.ReadLine()) != null)
                {
                    if (cont > 0)
                        condicao += ", ";

                    condicao += "\'" + EscaparValorSql(s) + "\'";
                    cont++;
                }
            }

            return condicao;
        }

        /// <summary>
        /// Escapa as aspas simples de um valor que será inserido entre aspas na consulta SQL
        /// </summary>
        /// <param name="valor">O valor que será escapado</param>
        /// <returns>O valor com as aspas simples duplicadas</returns>
        private static string EscaparValorSql(string valor)
        {
            // A null value stays null.
            return valor?.Replace("'", "''");
        }

        /// <summary>
        /// Builds alias.ID IN (subquery) for a set condition, where the subquery selects IDs of
        /// objects of the same table that belong to the set named by Valor1. Entities use their
        /// Guid alias and the entity set tables; links use the Guid plus lig alias, their
        /// cbLigacoes row. First throws when the object's visual is not on the board; any other
        /// object type gives an empty string.
        /// </summary>
        private string GerarCondicaoDeConjuntoParaObjetos(PesquisaVisualCondicao condicaoDeConjunto)
        {
            string query = "";

            if (condicaoDeConjunto.Objeto is Entidade)
            {
                EntidadeVisual entidadeVisual = Board.GetEntidadesVisuais().First(ent => ent.Entidade.Guid == condicaoDeConjunto.ObjetoGuid);
                string guidObjeto = entidadeVisual.Entidade.Guid;
                query += "\"" + guidObjeto + "\".ID IN (";

                query += "SELECT DISTINCT \"objeto\".ID ";
                query += "FROM cbConjunto \"conjunto\" ";
                query += "INNER JOIN cbConjunto_Entidade \"objConjunto\" ON \"conjunto\".ID = \"objConjunto\".ConjuntoID ";
                query += "INNER JOIN cbEntidades \"objeto\" ON \"objeto\".ID = \"objConjunto\".EntidadeID ";
                // Filtering by NomeTabela keeps set members of other types from matching only by
                // ID.
                query += "WHERE \"objeto\".NomeTabela = \'" + entidadeVisual.Entidade.EntidadeModelo.NomeTabelaBanco + "\' ";
                query += "AND \"conjunto\".Nome = \'" + EscaparValorSql(condicaoDeConjunto.Valor1) + "\') ";
            }
            else if (condicaoDeConjunto.Objeto is Ligacao)
            {
                LigacaoVisual ligacaoVisual = Board.GetLigacoesVisuais().First(lig => lig.Ligacao.Guid == condicaoDeConjunto.ObjetoGuid);
                string guidObjeto = ligacaoVisual.Ligacao.Guid + "lig";
                query += "\"" + guidObjeto + "\".ID IN (";

                query += "SELECT DISTINCT \"objeto\".ID ";
                query += "FROM cbConjunto \"conjunto\" ";
                query += "INNER JOIN cbConjunto_Ligacao \"objConjunto\" ON \"conjunto\".ID = \"objConjunto\".ConjuntoID ";
                query += "INNER JOIN cbLigacoes \"objeto\" ON \"objeto\".ID = \"objConjunto\".LigacaoID ";
                query += "WHERE \"objeto\".NomeTabela = \'" + ligacaoVisual.Ligacao.LigacaoModelo.NomeTabelaBanco + "\' ";
                query += "AND \"conjunto\".Nome = \'" + EscaparValorSql(condicaoDeConjunto.Valor1) + "\') ";
            }

            return query;
        }

        /// <summary>
        /// Irá aplicar as regras de segmentação do usuário em cima do resultado de cada tabela que participa da pesquisa.
        /// </summary>
        private void AplicarSegmentacaoAosResultados(DataTable dtResultados, List<string> tipoObjetoPesquisado)
        {
            // Goes over the result columns and handles only those named id in any case. For each,
            // the distinct IDs are sent to the permission lookup matching the column's kind in
            // tipoObjetoPesquisado, and every row holding an ID flagged true is removed.
            for (int coluna = 0; coluna < dtResultados.Columns.Count; coluna++)
            {
                // Ignora as colunas que contenha o conteúdo diferente de ID.
                if (dtResultados.Columns[coluna].ColumnName.ToLower() == "id")
                {
                    // Esta será a lista que ira conter os Ids da coluna que está no foreach.
                    List<long> lstIds = new List<long>();

                    // Para cada linha da datatable.
                    foreach (DataRow row in dtResultados.Rows)
                    {
                        // Verifica se a lista de Ids já não contém o Id em questão para evitar valores duplicados.
                        if (!lstIds.Contains(Convert.ToInt64(row[coluna])))
                        {
                            // Adiciona o Id na lista.
                            lstIds.Add(Convert.ToInt64(row[coluna]));
                        }
                    }

                    // Stays empty when the kind is neither Entidade nor Ligacao, so such a column
                    // removes nothing.
                    DataTable dtRetornoSegmentacao = new DataTable();
                    if (tipoObjetoPesquisado[coluna] == "Entidade")
                    {
                        // Busca as segmentações de cada Id contido na lstIds.
                        dtRetornoSegmentacao = SegmentacaoBO.GetPermissaoVisualizarObjeto(lstIds, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else if (tipoObjetoPesquisado[coluna] == "Ligacao")
                    {
                        // Busca as segmentações de cada Id contido na lstIds.
                        dtRetornoSegmentacao = SegmentacaoBO.GetPermissaoVisualizarLigacao(lstIds, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                    }

                    // The lookup's first column is the ID and the second the flag.
                    if (dtRetornoSegmentacao.Rows.Count > 0)
                    {
                        // Para cada resultado da busca ele retorna o Id junto ao valor true ou false da busca.
                        // O valor true ou false vem se o usuário pode ter acesso ao resultado da busca,
                        // se for o caso dele não pode, o Id passa a responder false.
                        foreach (DataRow dr in dtRetornoSegmentacao.Rows)
                        {
                            // Verifica no retorno da busca se o Id veio com o valor true, caso o resultado 
                            // seja true então ele não pode visualizar e no seira removido do resultado.
                            if (Convert.ToBoolean(dr[1]))
                            {
                                // Traz todas as linhas que contenham o Id retornado para ser removido do resultado.
                                foreach (var row in dtResultados.Select(dtResultados.Columns[coluna].ColumnName + " = " + dr[0]))
                                {
                                    // Remove o Id que retornou um valor true no resultado da busca na segmentação.
                                    dtResultados.Rows.Remove(row);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows are sorted by the entity's ID column so its rows are adjacent. Its first row adds
        /// every non-ID column; later rows add only score columns left of its ID column or right of
        /// the next ID column, so its own scores count once while other objects' scores count per
        /// row. Example: columns P.ID 0, P score 1, L.ID 2, L score 3; rows (7,10,100,5) and
        /// (7,10,101,0) give 10 plus 5, then plus 0, so Tag 15.
        /// </summary>
        private void SomarPontuacaoEntidades(EntidadeVisual entidadeBusca, List<Entidade> entidadesResultadoPesquisa, int colunaIdEntidade, DataTable drResultados, Hashtable colunasIds, BancoTemporario bancoTemporario = null)
        {
            //Reordena o DataTable drResultados pela coluna colunaIdEntidade
            DataTable dataTableOrdenado = drResultados.AsEnumerable().OrderBy(col => col[colunaIdEntidade]).AsDataView().ToTable();

            //Faz uma lista de inteiros com os valores das colunas obtidas pela Hashtable colunasIds
            List<int> lista = new List<int>();
            // The sorted ID column positions fix the bounds of the entity's own block of score
            // columns.
            foreach (var coluna in colunasIds.Values)
                lista.Add((int)coluna);
            lista.Sort();

            //Procura o index na lista para a coluna pesquisada e pega o próximo valor. 
            //Isso é feito para somar todos os valores das linhas onde há uma entidade pesquisada.
            int ultimoValorParaSomar = -1;
            // The bound is the next ID column after the entity's; if the entity has the last ID
            // column, its own position is used.
            for (int i = 0; i < lista.Count; i++)
            {
                if (lista[i] == colunaIdEntidade)
                {
                    if ((i + 1) <= (lista.Count - 1))
                        ultimoValorParaSomar = lista[i + 1];
                    else
                        ultimoValorParaSomar = colunaIdEntidade;
                }
            }

            string idEntidadeAnterior = "";
            double soma = 0;
            Entidade objeto = null;
            foreach (DataRow dr in dataTableOrdenado.Rows)
            {
                string idEntidade = dr[colunaIdEntidade].ToString();
                // IDs are compared as text, so a new entity starts whenever the string changes.
                if (idEntidade != idEntidadeAnterior) //Calcula a soma da pontuação da entidade
                {
                    objeto = null;

                    // The main base matches IdBanco; a temporary bank matches the bank's GuidBanco
                    // joined to the row ID with a colon in IdsBancosTemporarios.
                    if (bancoTemporario == null)
                        objeto = entidadesResultadoPesquisa.FirstOrDefault(obj => obj.IdBanco.ToString() == idEntidade);
                    else
                        objeto = entidadesResultadoPesquisa.FirstOrDefault(obj => obj.IdsBancosTemporarios.Contains(bancoTemporario.GuidBanco + ":" + idEntidade));

                    // An ID with no fetched entity leaves objeto null, and its rows write no Tag.
                    if (objeto != null)
                    {
                        soma = 0;
                        for (int coluna = 0; coluna < dataTableOrdenado.Columns.Count; coluna++)
                        {
                            //Irá somar todos os scores do objeto selecionado nas várias ligações
                            if (!colunasIds.ContainsValue(coluna))
                                soma += Convert.ToDouble(dr[coluna]);
                        }

                        // Tag is overwritten row by row, so after the last row of an entity it
                        // holds the full sum.
                        objeto.Tag = soma;
                    }

                    idEntidadeAnterior = idEntidade;
                }
                else //irá somar o score nos objetos que possuem mais de uma ligação.
                {
                    for (int coluna = 0; coluna < dataTableOrdenado.Columns.Count; coluna++)
                    {
                        if (coluna < colunaIdEntidade || coluna > ultimoValorParaSomar)
                        {
                            //Irá somar todos os scores do objeto selecionado nas várias ligações
                            if (!colunasIds.ContainsValue(coluna))
                                soma += Convert.ToDouble(dr[coluna]);
                        }
                    }
                    if (objeto != null)
                        objeto.Tag = soma;
                }
            }
        }

        /// <summary>
        /// Same scoring as SomarPontuacaoEntidades, grouped by the link's ID column and written to
        /// each link's Tag.
        /// </summary>
        private void SomarPontuacaoLigacoes(LigacaoVisual ligacaoVisualPesquisa, List<Ligacao> ligacoesResultadoPesquisa, int colunaIdLigacao, DataTable drResultados, Hashtable colunasIds, BancoTemporario bancoTemporario = null)
        {
            //Reordena o DataTable drResultados pela coluna colunaIdLigacao
            DataTable dataTableOrdenado = drResultados.AsEnumerable().OrderBy(col => col[colunaIdLigacao]).AsDataView().ToTable();

            //Faz uma lista de inteiros com os valores das colunas obtidas pela Hashtable colunasIds
            List<int> lista = new List<int>();
            foreach (var coluna in colunasIds.Values)
                lista.Add((int)coluna);
            lista.Sort();

            //Procura o index na lista para a coluna pesquisada e pega o próximo valor. 
            //Isso é feito para somar todos os valores das linhas onde há uma ligação pesquisada.
            int ultimoValorParaSomar = -1;
            for (int i = 0; i < lista.Count; i++)
            {
                if (lista[i] == colunaIdLigacao)
                {
                    if ((i + 1) <= (lista.Count - 1))
                        ultimoValorParaSomar = lista[i + 1];
                    else
                        ultimoValorParaSomar = colunaIdLigacao;
                }
            }

            string idLigacaoAnterior = "";
            double soma = 0;
            Ligacao objeto = null;
            foreach (DataRow dr in dataTableOrdenado.Rows)
            {
                string idLigacao = dr[colunaIdLigacao].ToString();
                if (idLigacao != idLigacaoAnterior) //Calcula a soma da pontuação da ligação
                {
                    objeto = null;

                    // Links are matched the same way, by IdBanco or by the bank prefix in
                    // IdsBancosTemporarios.
                    if (bancoTemporario == null)
                        objeto = ligacoesResultadoPesquisa.FirstOrDefault(obj => obj.IdBanco.ToString() == idLigacao);
                    else
                        objeto = ligacoesResultadoPesquisa.FirstOrDefault(obj => obj.IdsBancosTemporarios.Contains(bancoTemporario.GuidBanco + ":" + idLigacao));

                    if (objeto != null)
                    {
                        soma = 0;
                        for (int coluna = 0; coluna < dataTableOrdenado.Columns.Count; coluna++)
                        {
                            //Irá somar todos os scores do objeto selecionado
                            if (!colunasIds.ContainsValue(coluna))
                                soma += Convert.ToDouble(dr[coluna]);
                        }
                        objeto.Tag = soma;
                    }

                    idLigacaoAnterior = idLigacao;
                }
                else //irá somar o score nos objetos que possuem mais de uma ligação.
                {
                    for (int coluna = 0; coluna < dataTableOrdenado.Columns.Count; coluna++)
                    {
                        if (coluna < colunaIdLigacao || coluna > ultimoValorParaSomar)
                        {
                            //Irá somar todos os scores do objeto selecionado
                            if (!colunasIds.ContainsValue(coluna))
                                soma += Convert.ToDouble(dr[coluna]);
                        }
                    }
                    if (objeto != null)
                        objeto.Tag = soma;
                }
            }
        }

        /// <summary>
        /// Neste método serão excluídos todos os objetos selecionados dentro do Board e as condições de pesquisa associadas a eles.
        /// </summary>
        private void ExcluirSelecionados()
        {
            // Remove as condições das entidades na lista de condição de pesquisa
            foreach (var entidadeVisualSelecionada in Board.GetEntidadesVisuaisSelecionadas())
            {
                // Conditions are matched by Guid and removed while the visuals are still on the
                // board and selected; a ToList copy is taken because items are removed from
                // Condicoes.
                var lstCondicoesExcluir = Condicoes.Where(con => ((Objeto)con.Objeto).Guid == entidadeVisualSelecionada.Entidade.Guid).ToList();
                for (int i = 0; i < lstCondicoesExcluir.Count; i++)
                {
                    Condicoes.Remove(lstCondicoesExcluir[i]);
                }
            }

            // Remove as condições de ligações na lista de condição de pesquisa
            foreach (var ligacaoVisualSelecionada in Board.GetLigacoesVisuaisSelecionadas(true))
            {
                // The same removal for the selected links.
                var lstCondicoesExcluir = Condicoes.Where(con => ((Objeto)con.Objeto).Guid == ligacaoVisualSelecionada.Ligacao.Guid).ToList();
                for (int i = 0; i < lstCondicoesExcluir.Count; i++)
                {
                    Condicoes.Remove(lstCondicoesExcluir[i]);
                }
            }

            // The visuals are removed only after their conditions, then the grid is rebuilt
            // without them.
            Board.ExcluirSelecionados();
            Board.Editado = true;
            dgVisualizarCondicoes.ItemsSource = null;
            dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto && con.Tipo != TipoCondicaoPesquisa.CondicaoContagem).ToList();
        }
        #endregion Metodos

        #region Eventos

        #region Eventos do Board
        /// <summary>
        /// Evento de soltar uma entidade dentro do BoardVirtual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_OnEntidadeVisualDrop(object sender, EntidadeVisualEventArgs e)
        {
            try
            {
                // A dropped entity starts as output. IDAux numbers visuals per model name: the
                // first gets 1, later ones the highest existing value plus 1, so with Pessoa
                // visuals numbered 1 and 3 the next one gets 4.
                e.EntidadeVisual.Entidade.IdBanco = 1;

                //Se for o primeiro visual da pesquisa do modelo, seta o valor do IdAux como 1.
                if (Board.GetEntidadesVisuais().Where(ent => ent.Entidade.EntidadeModelo.Nome == e.Entidade.EntidadeModelo.Nome).Count() == 0)
                {
                    e.EntidadeVisual.Entidade.IDAux = 1;
                }
                else
                {
                    e.EntidadeVisual.Entidade.IDAux = Board.GetEntidadesVisuais().Where(ent => ent.Entidade.EntidadeModelo.Nome == e.Entidade.EntidadeModelo.Nome).
                                                                                   Select(ent => ent.Entidade.IDAux).Max() + 1;
                }
                // The same label text AtualizarEtiquetaEntidade builds for an output entity with
                // no conditions.
                e.EntidadeVisual.Entidade.EtiquetaPersonalizada = e.EntidadeVisual.Entidade.EntidadeModelo.NomeExibicao + " " + e.EntidadeVisual.Entidade.IDAux.ToString() + "" + "\n" + Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Sim");
                e.EntidadeVisual.InserirEtiqueta();
                e.EntidadeVisual.IniciarVisual();
                e.EntidadeVisual.Desenhar();
                // Prosseguir and Editado are set only after the setup succeeded; on an exception
                // the message is shown and Prosseguir keeps its incoming value.
                e.Prosseguir = true;
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Evento de double click em uma entidade dentro do BoardVirtual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_OnEntidadeVisualMouseDoubleClick(object sender, EntidadeVisualEventArgs e)
        {
            // The dialog edits the shared Condicoes in place. The label and grid are refreshed
            // whatever the dialog returns; only Editado depends on a confirmed result.
            try
            {
                //Abre o prompt pesquisa visual pontuada parametros.
                Window win = new PesquisaVisualPontuadaParametros(e.EntidadeVisual.Entidade, Condicoes)
                {
                    Owner = this
                };
                var resultado = win.ShowDialog();
                if (resultado == true)
                {
                    Board.Editado = true;
                }

                //Atualiza a etiqueta da entidade visual pesquisada
                AtualizarEtiquetaEntidade(e.EntidadeVisual);

                //Atualiza o grid da lista de condições
                dgVisualizarCondicoes.ItemsSource = null;
                dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto && con.Tipo != TipoCondicaoPesquisa.CondicaoContagem).ToList();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Evento de click direito em uma entidade dentro do BoardVirtual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_OnEntidadeVisualMouseRightButtonDown(object sender, EntidadeVisualEventArgs e)
        {
            ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();
            
            // The menu offers the opposite of the current state: output for IdBanco 0, hide
            // otherwise. The last argument, Saida or NaoSaida, is what MiDefinirSaida_Click
            // expects in the item's Tag.
            if (e.Entidade.IdBanco == 0)
            {
                ContextMenuHelper.CriarItem(Lang.Label("Definir_como_saida_da_pesquisa"), contextMenu, "", MiDefinirSaida_Click, "Saida");
            }
            else
            {
                ContextMenuHelper.CriarItem(Lang.Label("Ocultar_na_saida_da_pesquisa"), contextMenu, "", MiDefinirSaida_Click,  "NaoSaida");
            }
            ContextMenuHelper.CriarSeparador(contextMenu);
            // The clicked visual is passed to the item, but MiExcluirSelecionados_Click ignores
            // its sender and deletes the whole selection.
            ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contextMenu, "Excluir", MiExcluirSelecionados_Click, e.EntidadeVisual);

            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Irá transformar uma entidade que está dentro do Board em uma saída de dados.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MiDefinirSaida_Click(object sender, RoutedEventArgs e)
        {
          try
            {
                // Any Tag other than Saida means hide, stored as 0.
                int tipoSaida = ((MenuItem)sender).Tag.ToString() == "Saida" ? 1 : 0;

                // Applies to every selected entity and link, not just the one right-clicked.
                foreach (var entidadeVisual in Board.GetEntidadesVisuaisSelecionadas())
                {
                    entidadeVisual.Entidade.IdBanco = tipoSaida;
                    AtualizarEtiquetaEntidade(entidadeVisual);
                    entidadeVisual.AtualizarVisual();

                    // Hidden items are drawn at half opacity so output items stand out.
                    if (tipoSaida == 1)
                        entidadeVisual.Opacity = 1;
                    else
                        entidadeVisual.Opacity = 0.5;
                }

                foreach (var ligacaoVisual in Board.GetLigacoesVisuaisSelecionadas(true))
                {
                    ligacaoVisual.Ligacao.IdBanco = tipoSaida;
                    AtualizarEtiquetaLigacao(ligacaoVisual);
                    ligacaoVisual.AtualizarVisual();

                    if (tipoSaida == 1)
                        ligacaoVisual.Opacity = 1;
                    else
                        ligacaoVisual.Opacity = 0.5;
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Evento do item do menu de contexto para excluir a entidade.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MiExcluirSelecionados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExcluirSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Evento de soltar uma ligação dentro do BoardVirtual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="l"></param>
        private void BoardVirtual_OnLigacaoVisualDrop(object sender, LigacaoVisualEventArgs l)
        {
            try
            {
                // Nothing happens when there is no link to draw; otherwise the link is accepted
                // and starts as output with its label.
                if (l.LigacaoVisual != null)        // Se tiver uma ligação para ser desenhada...
                {
                    l.Prosseguir = true;

                    l.LigacaoVisual.Ligacao.IdBanco = 1;
                    l.LigacaoVisual.Ligacao.EtiquetaPersonalizada = Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Sim");

                    l.LigacaoVisual.AtualizarVisual();
                    Board.Editado = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Evento de double click de uma ligação dentro do BoardVirtual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="l"></param>
        private void BoardVirtual_OnLigacaoVisualouseDoubleClick(object sender, LigacaoVisualEventArgs l)
        {
            try
            {
                // The dialog edits the shared Condicoes in place; only the condition grid is
                // rebuilt afterwards.
                Window win = new PesquisaVisualPontuadaParametros(l.LigacaoVisual.Ligacao, Condicoes) { Owner = this };
                var resultado = win.ShowDialog();
                if (resultado == true)
                {
                    Board.Editado = true;
                }

                dgVisualizarCondicoes.ItemsSource = null;
                dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto && con.Tipo != TipoCondicaoPesquisa.CondicaoContagem).ToList();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Evento do click direito de uma ligação dentro do BoardVirtual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardVirtual_LigacaoVisualMouseRightButtonDown(object sender, LigacaoVisualEventArgs e)
        {
            ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();
            // The same menu as for entities; the string given last chooses output or hide.
            if (e.Ligacao.IdBanco == 0)
            {
                ContextMenuHelper.CriarItem(Lang.Label("Definir_como_saida_da_pesquisa"), contextMenu, "", MiDefinirSaida_Click, "Saida");
            }
            else
            {
                ContextMenuHelper.CriarItem(Lang.Label("Ocultar_na_saida_da_pesquisa"), contextMenu, "", MiDefinirSaida_Click, "NaoSaida");
            }
            ContextMenuHelper.CriarSeparador(contextMenu);
            ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contextMenu, "", MiExcluirSelecionados_Click, e.LigacaoVisual);

            contextMenu.IsOpen = true;
        }

        private void BoardVirtual_ZoomChange(object sender, EventArgs e)
        {
        }

        #endregion Eventos do Board

        /// <summary>
        /// Chama o evento e caso esteja pressionando alguma tecla de zoom ele não irá continuar fazendo o scroll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void SvBoard_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // OnMouseWheel is raised on the window first; with either Ctrl key held the event is
            // set back to unhandled so it keeps routing.
            OnMouseWheel(e);
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Irá marcar e desmarcar as conexões com os diferentes bancos dentro da Pesquisa Visual
        /// </summary>
        private void CkSelecionarConexaoCaseboard_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Writes the application-wide flag read by Worker_DoWork and
                // ValidarConexoesSelecionadas.
                if (((CheckBox)sender).IsChecked == true)
                {
                    App.PesquisarBaseCaseboard = true;
                }
                else
                {
                    App.PesquisarBaseCaseboard = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void CkSelecionarConexaoBaseIntegrada_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checkbox's Parent is cast to the item control; if it is not that type, the
                // null reference is caught and shown. The change is then passed on through
                // App.AtualizarVisualizacaoBasesIntegradasNasJanelas with this window.
                var tviBaseIntegrada = ((CheckBox)sender).Parent as UCTreeViewItemCheckBox;
                var bancoAlterado = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == (int)tviBaseIntegrada.Tag);
                if (tviBaseIntegrada.ckSelecionar.IsChecked == true)
                    bancoAlterado.SelecionadoSessaoCaseboard = true;
                else
                    bancoAlterado.SelecionadoSessaoCaseboard = false;

                App.AtualizarVisualizacaoBasesIntegradasNasJanelas(this);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void CkSelecionarConexaoBancoTemporario_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Changes only the bank's session flag in memory; the configuration file is not
                // saved here.
                var tviBancoTemporario = ((CheckBox)sender).Parent as UCTreeViewItemCheckBox;
                var bancoAlterado = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(ban => ban.ID == (int)tviBancoTemporario.Tag);
                if (tviBancoTemporario.ckSelecionar.IsChecked == true)
                    bancoAlterado.SelecionadoSessaoCaseboard = true;
                else
                    bancoAlterado.SelecionadoSessaoCaseboard = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #region Eventos de Botões

        private void btnNovaPesquisa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Asks only when a file is open or the board was edited. Cancel aborts, Yes aborts
                // when the save fails, and No discards the current search.
                if (ArquivoPesquisaVisual != null || Board.Editado)
                {
                    MessageBoxResult result = CbMessageBox.Show(Lang.Message("Deseja_salvar_a_pesquisa_atual_antes_de_continuar"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                    // Irá verificar se o usuário não clicou em cancelar. Caso não tenha clicadon em cancelar então irá salvar.
                    if (result == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    else if (result == MessageBoxResult.Yes && !Salvar())
                    {
                        return;
                    }
                }
                ZerarPesquisa();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Here the prompt appears only when a file is open, and the result of Salvar does
                // not stop the opening.
                MessageBoxResult result = MessageBoxResult.None;
                //Se a pesquisa visual já foi salva.
                if (ArquivoPesquisaVisual != null)
                {
                    result = CbMessageBox.Show(Lang.Message("Deseja_salvar_a_pesquisa_atual_antes_de_continuar"), Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                    // Irá verificar se o usuário não clicou em cancelar. Caso não tenha clicado em cancelar então irá salvar.
                    if (result == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    else if (result == MessageBoxResult.Yes)
                    {
                        Salvar();
                    }
                }

                // The explorer opens in open mode; on confirmation the board is cleared first so
                // the loaded search does not mix with the old one.
                ExploradorCaseboard objExplorador = new ExploradorCaseboard(Ferramenta.PesquisaPontuada, true, true) { TituloJanela = Lang.Label("Abrir"), Owner = this }; //Abrir explorador
                objExplorador.Owner = this;

                var dialogResult = objExplorador.ShowDialog();
                if (dialogResult == true)
                {
                    ZerarPesquisa();
                    // The selected record becomes the current file, so a later Salvar overwrites
                    // it.
                    ArquivoPesquisaVisual = objExplorador.ArquivoSelecionado;
                    Abrir();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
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
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // An unsaved search goes to Salvar, since SalvarComo needs an existing record to
                // prefill and copy.
                if (ArquivoPesquisaVisual == null)
                    Salvar();
                else
                    SalvarComo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnPesquisar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Validation runs on the UI thread and may show its message before the worker
                // starts.
                if (!VerificarConformidadesDaPesquisa())
                {
                    return;
                }

                ucProgressBar.Visibility = Visibility.Visible;
                // RunWorkerAsync throws InvalidOperationException while a previous search is still
                // running; the catch below shows that message.
                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExcluirSelecionados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExcluirSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion Eventos de Botões

        #region Eventos da janela

        /// <summary>
        /// The ribbon is built here, after the XAML is loaded, from the tab PreencherAbasERibbons
        /// adds; then the entity tree and the data source tree are filled.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Carrega o conteúdo dos ribbons e suas abas
                PreencherAbasERibbons();

                //"Declaração" do ribbon
                UCRibbonAreaAbas uc = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };

                borderTopo.Child = uc;

                // Fills tvEntidades through TreeViewEntidadesModelo.
                TreeViewEntidadesModelo.CarregarTreeViewDeEntidades(tvEntidades);

                // Data sources are loaded on each Loaded, after the ribbon.
                CarregarTreeViewFontesDeDados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual_Pontuada"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// With FecharSemPerguntar set, closing goes ahead with no prompt.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                //Verifica se a propriedade disse que é para fechar sem perguntar
                if (FecharSemPerguntar)
                {
                    return;
                }

                // Only an edited board prompts. Cancel, or Yes with a failed save, cancels the
                // close; Owner is cleared after the prompt.
                if (Board.Editado)
                {
                    MessageBoxResult result = CbMessageBox.Show(Lang.Message("Deseja_salvar_as_alteracoes_antes_de_fechar"), Lang.Label("Salvar_alteracoes"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                    // Irá verificar se o usuário não clicou em cancelar. Caso não tenha clicadon em cancelar então irá salvar.
                    if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Yes && !Salvar())
                    {
                        e.Cancel = true;
                    }

                    // Remove a janela pai
                    Owner = null;
                }

                // A running search is asked to stop only when the close goes ahead; since
                // Worker_DoWork checks only at the end, the query still finishes but its results
                // are not shown.
                if (!e.Cancel && worker.IsBusy)
                {
                    worker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion Eventos da janela
        #endregion Eventos
    }
}
