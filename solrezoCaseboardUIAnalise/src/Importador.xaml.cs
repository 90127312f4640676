/*
 * Hosts a WPF window that reads txt, csv, xls and xlsx files into DataSets and runs an import on a
 * BackgroundWorker. On completion it shows a per-key summary and hands the imported entities and
 * links to a SaidaDeDados window. The constructor wires board events, routed commands and the
 * worker's handlers. The Loaded handler builds the ribbon and keeps the Import and Cancel buttons
 * that the completion handler later swaps. The worker fills entidadesImportadas,
 * ligacoesImportadas and hashLogImportacao from configuracoesDeImportacao, and the completion
 * handler reads those same fields back on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.PdfViewer;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para Importador.xaml
    /// </summary>
    public partial class Importador : ChromelessWindow, IDisposable
    {
        #region PROPRIEDADES
        /// <summary>
        /// Passes straight through to the window's Title, so setting it in the constructor changes
        /// the visible caption.
        /// </summary>
        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public System.Windows.Media.Brush CorJanela { get; set; }
        /// <summary>
        /// Computed again on every read from CorJanela through ImagemHelper, so it follows any
        /// later change to CorJanela; before the constructor assigns CorJanela it is based on a
        /// null brush.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        #endregion

        #region VARIAVEIS DE CONTROLE

        /// <summary>
        /// Read by VerificarSePrecisaSalvarAoSair to decide whether leaving should prompt about
        /// unsaved changes to the import model.
        /// </summary>
        private bool AlteracaoNaoSalva = false;
        private bool AbrindoModeloDeImportacao = false;
        /// <summary>
        /// Both ribbon buttons are assigned in PreencherAbasERibbons, so they stay null until
        /// Loaded has run; RunWorkerCompleted dereferences them to show Import again and hide
        /// Cancel.
        /// </summary>
        private UCRibbonButton ucBtnImportar;
        private UCRibbonButton ucBtnCancelar;
        /// <summary>
        /// Filled by ImportadorHelper.ExecutarImportacao on the worker thread, then read on the UI
        /// thread after the worker completes, both for the IDAux reset and for the output window.
        /// </summary>
        private List<Entidade> entidadesImportadas = new List<Entidade>();
        private List<Ligacao> ligacoesImportadas = new List<Ligacao>();
        /// <summary>
        /// Holds one entry per key, and each value is cast to int when the summary grid is built,
        /// so every value stored here must be a boxed int.
        /// </summary>
        private Hashtable hashLogImportacao = new Hashtable();
        /// <summary>
        /// Input list passed to ExecutarImportacao; the worker reads it without copying.
        /// </summary>
        private List<ConfiguracaoDeImportacaoCompleta> configuracoesDeImportacao = new List<ConfiguracaoDeImportacaoCompleta>(); 
        RadioButton rbUnchecked;
        private bool ReposicionandoAcaoUtilizada = false;
        private bool excluindoAcaoAnterior = false;
        /// <summary>
        /// The window that opened the importer; its runtime type decides which Ferramenta receives
        /// the results, and null means the importer shows its own output window.
        /// </summary>
        private object JanelaChamadora { get; set; }
        public bool FecharSemPerguntar { get; set; }
        private string ArquivoAbertoExternamente { get; set; }

        public ConfiguracaoImportador ConfiguracaoDaImportacao = new ConfiguracaoImportador();
        public string NomeDoArquivoImportadorSalvo = "";
        public string DadosArquivosImportadorAoAbrir = "";
        public Hashtable DataSetsDosArquivosDeDados = new Hashtable();
        public Hashtable DataTablesParaImportacao = new Hashtable();

        List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Lists the extensions that AdicionarArquivoDeDados accepts; that method compares exact
        /// strings, so the case must match.
        /// </summary>
        List<string> FormatosValidos = new List<string>() { ".txt", ".csv", ".xls", ".xlsx" };

        /// <summary>
        /// Created once per window and configured in the constructor; its DoWork body runs off the
        /// UI thread.
        /// </summary>
        private readonly BackgroundWorker Worker = new BackgroundWorker();

        #endregion

        #region CONSTRUTOR
        public Importador(object janelaChamadora = null, string arquivo = null)
        {
            // Any failure during setup is shown in a message box and not rethrown, so a window
            // whose setup failed part-way is still returned to the caller.
            try
            {
                InitializeComponent();
                this.JanelaChamadora = janelaChamadora;
                this.ArquivoAbertoExternamente = arquivo;

                // Routes the board's mouse, drop and zoom events to this window's handlers;
                // Board.JanelaPai is set further down so the board can refer back to this window.
                Board.EntidadeVisualMouseDoubleClick += BoardVirtual_OnEntidadeVisualMouseDoubleClick;
                Board.EntidadeVisualMouseRightButtonDown += BoardVirtual_OnEntidadeVisualMouseRightButtonDown;
                Board.LigacaoVisualMouseDoubleClick += BoardVirtual_OnLigacaoVisualouseDoubleClick;
                Board.LigacaoVisualMouseRightButtonDown += BoardVirtual_LigacaoVisualMouseRightButtonDown;
                Board.EntidadeVisualDrop += BoardVirtual_OnEntidadeVisualDrop;
                Board.LigacaoVisualDrop += BoardVirtual_OnLigacaoVisualDrop;
                Board.ZoomChange += BoardVirtual_ZoomChange;

                CarregarEventosRoteados();
                gbArquivosDeImportacao.Drop += GbArquivosDeImportacao_Drop;

                TituloJanela = Lang.Label("Importador");
                IconeJanela = "ImportarDados";
                Topo = "Topo_Importar_Dados";
                CorJanela = Application.Current.Resources["CorImportador"] as System.Windows.Media.SolidColorBrush;
                this.Background = CorJanela;
                sbStatusBar.Background = CorJanela;

                Board.JanelaPai = this; //Propriedade da Janela Pai
                // Cancellation and progress reporting are turned on, and all three handlers are
                // attached here, before any RunWorkerAsync call can happen.
                this.Worker.WorkerSupportsCancellation = true;

                // Do not forget to add Event handlers DoWork and RunWorkerCompleted
                this.Worker.DoWork += Worker_DoWork;
                this.Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
                this.Worker.ProgressChanged += Worker_ProgressChanged;
                this.Worker.WorkerReportsProgress = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>The ribbon is built on Loaded, as in the other tool windows.</summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the abas list first, then hands it to the ribbon control, which also takes the
            // window color and the icon and header images looked up by resource key.
            PreencherAbasERibbons();
            borderTopo.Child = new UCRibbonAreaAbas(abas)
            {
                CorJanela = this.CorJanela,
                ImagemIcone = Application.Current.Resources[this.IconeJanela] as System.Windows.Media.ImageSource,
                ImagemBackground = Application.Current.Resources[this.Topo] as System.Windows.Media.ImageSource
            };
        }

        /// <summary>True while the import model has changes not yet saved.</summary>
        private bool VerificarSePrecisaSalvarAoSair()
        {
            return AlteracaoNaoSalva;
        }

        /// <summary>
        /// Only suppresses finalization; it releases no fields or event subscriptions.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a pool thread, so the progress bar reset and the clearing of the
            // error grid are marshalled to the UI dispatcher and finish before the import starts.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.progressBar.Progress = 0;

                dgErrosImportacao.Items.Clear();
            });

            // Receives the worker so it can report progress and check for cancellation, and the
            // error grid so it can add rows during the run.
            ImportadorHelper.ExecutarImportacao(configuracoesDeImportacao, entidadesImportadas, ligacoesImportadas, hashLogImportacao, Worker, dgErrosImportacao);
            // Copies the pending cancel request into the result, so RunWorkerCompleted sees
            // e.Cancelled as true and skips the hand-off.
            e.Cancel = Worker.CancellationPending;
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each report adds one step and the reported percentage is ignored. For example, ten
            // reports move the bar from 0, set at the start of DoWork, to 10.
            ucProgressBar.progressBar.Progress += 1;
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends, including after cancellation or an exception.
        /// The summary and the IDAux reset run no matter how the import ended. The hand-off runs
        /// only when the import finished without an error and was not cancelled.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ucProgressBar.Visibility = Visibility.Collapsed;
            dgSumarioImportacao.Items.Clear();
            foreach (DictionaryEntry entry in hashLogImportacao)
            {
                // Each summary row is a one-element array that wraps an anonymous object with Key
                // and Valor. An entry "Pessoa" → 12 becomes a row holding Key "Pessoa", Valor 12.
                var hashItem = new[] { new { Key = entry.Key.ToString(), Valor = (int)entry.Value } };
                dgSumarioImportacao.Items.Add(hashItem);
            }
            // Marks the first column as sorted ascending once the rows are in.
            this.dgSumarioImportacao.Columns[0].SortDirection = ListSortDirection.Ascending;
            ucBtnImportar.Visibility = Visibility.Visible;
            ucBtnCancelar.Visibility = Visibility.Collapsed;

            //Limpa os Aux inseridos no DAL: Chave de relacionamento
            foreach (var item in entidadesImportadas) item.IDAux = 0;
            // IDAux is the relationship key used during the import; it is reset to zero on every
            // result before the error and cancel checks, so a failed run also leaves no stale
            // keys.
            foreach (var item in ligacoesImportadas) item.IDAux = 0;

            if (e.Error != null)
            {
                CbMessageBox.Show(e.Error.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }
            if (e.Cancelled) return;

            // A calling tool receives the results through SaidaDeDados, created with the
            // Ferramenta value that matches the caller's runtime type.
            if (JanelaChamadora != null) //Tem que enviar de volta para Analise de Vínculos
            {
                SaidaDeDados sd = null;
                if (JanelaChamadora is AnaliseDeVinculos)
                {
                    sd = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.AnaliseDeVinculos, JanelaChamadora);
                    // Setting Owner ties the output dialog to this window, so the dialog stays
                    // above it while it is modal.
                    sd.Owner = this;
                }
                else if (JanelaChamadora is MapaMain)
                {
                    sd = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.Mapa, JanelaChamadora);
                    sd.Owner = this;
                }
                else if (JanelaChamadora is PadroesTemporais)
                {
                    sd = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.PadroesTemporais, JanelaChamadora);
                    sd.Owner = this;
                }
                else if (JanelaChamadora is GraficoMain)
                {
                    sd = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.Grafico, JanelaChamadora);
                    sd.Owner = this;
                }
                else if (JanelaChamadora is OperacaoTelefonicaMain)
                {
                    sd = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.OperacoesTelefonicas, JanelaChamadora);
                    sd.Owner = this;
                }

                // ShowDialog returns a nullable bool, so only an explicit true counts as
                // confirmed; closing the dialog any other way leaves the importer open.
                bool resultado = sd.ShowDialog() == true;
                if (resultado)
                {
                    if (JanelaChamadora is AnaliseDeVinculos)
                    {
                        // FecharSemPerguntar is set before each Close call in this block.
                        FecharSemPerguntar = true;
                        Close();
                    }
                    else if (JanelaChamadora is PadroesTemporais)
                    {
                        //Adiciona itens na ferramenta mesmo sem estar exibindo na Janela de Importação
                        if (sd._entidadesRetorno.Count() > 0 || sd._ligacoesRetorno.Count() > 0)
                        {
                            PadroesTemporais ptm = JanelaChamadora as PadroesTemporais;
                            // The caller's current lists are emptied and then replaced by the
                            // lists returned from the dialog.
                            ptm.EntidadesImportadas.Clear();
                            ptm.LigacoesImportadas.Clear();
                            ptm.EntidadesImportadas = sd._entidadesRetorno;
                            ptm.LigacoesImportadas = sd._ligacoesRetorno;
                            ptm.Focus();
                        }
                        FecharSemPerguntar = true;
                        Close();
                    }
                    else if(JanelaChamadora is MapaMain)
                    {
                        FecharSemPerguntar = true;
                        Close();
                    }
                    else if(JanelaChamadora is GraficoMain)
                    {
                        FecharSemPerguntar = true;
                        Close();
                    }
                }
                sd = null;
            }
            else //Tem que exibir janela proria de saída de dados
            {
                // Ferramenta.Importador with a null caller means the output window has no tool
                // to deliver to.
                Window sd = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.Importador, null);
                // With no caller, the output dialog is still modal to the importer, and its result
                // is not checked.
                sd.Owner = this;
                sd.ShowDialog();
            }
        }

        #region COMANDOS EM-LOTE

        /// <summary>
        /// The commands are static and shared by every Importador instance; each instance binds
        /// them to its own handlers in CarregarEventosRoteados.
        /// </summary>
        public static RoutedCommand btnAdicionarArquivo = new RoutedCommand();
        public static RoutedCommand btnNovaImportacao = new RoutedCommand();
        public static RoutedCommand btnAbrirImportacao = new RoutedCommand();
        public static RoutedCommand btnSalvarImportacao = new RoutedCommand();
        public static RoutedCommand btnSalvarComoImportacao = new RoutedCommand();
        public static RoutedCommand btnImportarEmLote = new RoutedCommand();
        public static RoutedCommand btnExecutarImportacao = new RoutedCommand();
        public static RoutedCommand btnCancelarImportacao = new RoutedCommand();
        public static RoutedCommand btnRemover = new RoutedCommand();
        public static RoutedCommand btnExportarXLS = new RoutedCommand();
        public static RoutedCommand btnExportarCSV = new RoutedCommand();
        public static RoutedCommand btnExportarTXT = new RoutedCommand();
        public static RoutedCommand btnExportarXLSUnificado = new RoutedCommand();
        public static RoutedCommand btnExportarCSVUnificado = new RoutedCommand();
        public static RoutedCommand btnExportarTXTUnificado = new RoutedCommand();

        #endregion

        #region FUNCOES PRIVADAS
        /// <summary>
        /// Adds one CommandBinding per command, then the key gestures: Ctrl+A, Ctrl+N, Ctrl+O,
        /// Ctrl+S, F12, Ctrl+L, Ctrl+I, Ctrl+Escape and Delete. The Export commands have no
        /// gestures.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnAdicionarArquivo, btnAdicionarArquivo_Executed));
            CommandBindings.Add(new CommandBinding(btnNovaImportacao, btnNovaImportacao_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirImportacao, btnAbrirImportacao_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarImportacao, btnSalvarImportacao_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarComoImportacao, btnSalvarComoImportacao_Executed));
            CommandBindings.Add(new CommandBinding(btnImportarEmLote, btnImportarEmLote_Executed));
            CommandBindings.Add(new CommandBinding(btnExecutarImportacao, btnExecutarImportacao_Executed));
            CommandBindings.Add(new CommandBinding(btnCancelarImportacao, btnCancelarImportacao_Executed));
            CommandBindings.Add(new CommandBinding(btnRemover, MiExcluirSelecionados_Click));
            CommandBindings.Add(new CommandBinding(btnExportarXLS, btnExportarXLS_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarCSV, btnExportarCSV_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarTXT, btnExportarTXT_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarXLSUnificado, btnExportarXLSUnificado_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarCSVUnificado, btnExportarCSVUnificado_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarTXTUnificado, btnExportarTXTUnificado_Executed));

            btnAdicionarArquivo.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
            btnNovaImportacao.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            btnAbrirImportacao.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
            btnSalvarImportacao.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
            btnSalvarComoImportacao.InputGestures.Add(new KeyGesture(Key.F12));
            btnImportarEmLote.InputGestures.Add(new KeyGesture(Key.L, ModifierKeys.Control));
            btnExecutarImportacao.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control));
            btnCancelarImportacao.InputGestures.Add(new KeyGesture(Key.Escape, ModifierKeys.Control));
            btnRemover.InputGestures.Add(new KeyGesture(Key.Delete));
        }

        /// <summary>
        /// Builds two tabs: Home, which holds file, model, batch and import actions, and Export,
        /// which offers per-file and unified exports in XLSX, CSV and TXT.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba aba = new Aba(Lang.Label("Pagina_Inicial"), true, true, "");
            BotaoRibbonHelper.CriarBotao(aba, "Adicionar_Arquivo", Lang.Label("Fontes_de_Dados"), Lang.Label("Adicionar_Arquivo"), btnAdicionarArquivo, false, 0);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Nova_Importacao", Lang.Label("Arquivo_de_Importacao"), Lang.Label("Novo"), btnNovaImportacao, false, 0);
            BotaoRibbonHelper.CriarBotao(aba, "Abrir_Importacao", Lang.Label("Arquivo_de_Importacao"), Lang.Label("Abrir"), btnAbrirImportacao, false, 0);
            BotaoRibbonHelper.CriarBotao(aba, "Salvar_Importacao", Lang.Label("Arquivo_de_Importacao"), Lang.Label("Salvar"), btnSalvarImportacao, false, 0);
            BotaoRibbonHelper.CriarBotao(aba, "Salvar_Como_Importacao", Lang.Label("Arquivo_de_Importacao"), Lang.Label("Salvar_como"), btnSalvarComoImportacao, false, 0);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Importar_em_Lote", Lang.Label("Importar_em_Lote"), Lang.Label("Importar_em_Lote_ML"), btnImportarEmLote, false, 0);
            BotaoRibbonHelper.CriarSeparador(aba);
            // Keeps references to the Import and Cancel buttons, because RunWorkerCompleted shows
            // Import and hides Cancel again; Cancel starts hidden.
            ucBtnImportar = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(aba, "Executar_Importacao", Lang.Label("Importar"), Lang.Label("Executar_Importacao"), btnExecutarImportacao, false, 0);
            ucBtnCancelar = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(aba, "Abortar_Workflow", Lang.Label("Importar"), Lang.Label("Cancelar"), btnCancelarImportacao, false, 0);
            ucBtnCancelar.Visibility = Visibility.Collapsed;
            abas.Add(aba);

            //Aba Exportar Arquivos
            Aba abaExportarArquivos = new Aba(Lang.Label("Exportar_Arquivos"), true, true, "");
            BotaoRibbonHelper.CriarBotao(abaExportarArquivos, "Exportar_Lote_xlsx", Lang.Label("Exportar_Arquivos"), Lang.Label("XLSX"), btnExportarXLS, false, 0);
            BotaoRibbonHelper.CriarBotao(abaExportarArquivos, "Exportar_Lote_csv", Lang.Label("Exportar_Arquivos"), Lang.Label("CSV"), btnExportarCSV, false, 0);
            BotaoRibbonHelper.CriarBotao(abaExportarArquivos, "Exportar_Lote_txt", Lang.Label("Exportar_Arquivos"), Lang.Label("TXT"), btnExportarTXT, false, 0);
            BotaoRibbonHelper.CriarSeparador(abaExportarArquivos);
            BotaoRibbonHelper.CriarBotao(abaExportarArquivos, "Exportar_xlsx", Lang.Label("Exportar_Arquivo_Unificado"), Lang.Label("XLSX"), btnExportarXLSUnificado, false, 0);
            BotaoRibbonHelper.CriarBotao(abaExportarArquivos, "Exportar_csv", Lang.Label("Exportar_Arquivo_Unificado"), Lang.Label("CSV"), btnExportarCSVUnificado, false, 0);
            BotaoRibbonHelper.CriarBotao(abaExportarArquivos, "Exportar_txt", Lang.Label("Exportar_Arquivo_Unificado"), Lang.Label("TXT"), btnExportarTXTUnificado, false, 0);
            abas.Add(abaExportarArquivos);
        }

        /// <summary>
        /// Reads the file into a DataSet according to its extension. When atualizarListaFonteDados
        /// is true, it validates before adding; otherwise it adds without validating. The adding
        /// itself is done by the overload that takes the DataSet.
        /// </summary>
        private void AdicionarArquivoDeDados(string arquivo, bool atualizarListaFonteDados = true, bool validarListaDeArquivos = true, bool replicarToasAcoes = true)
        {
            try
            {
                DataSet dataset = null;
                // The extension is compared with ==, so the check is case-sensitive. "dados.CSV"
                // yields ".CSV", reaches the else branch and raises the invalid-extension
                // exception, which the catch below shows as an error.
                if (Path.GetExtension(arquivo) == ".txt" || Path.GetExtension(arquivo) == ".csv")
                {
                    // Only the text and CSV read runs under the wait cursor; the Excel read below
                    // does not use one.
                    using (new WaitCursor(TipoCursor.Caseboard))
                    {
                        dataset = ImportadorHelper.LerArquivoTxtCsv(ConfiguracaoDaImportacao, arquivo);
                    }
                }
                else if (Path.GetExtension(arquivo) == ".xls" || Path.GetExtension(arquivo) == ".xlsx")
                {
                    dataset = ImportadorHelper.LerArquivoExcel(ConfiguracaoDaImportacao, arquivo);
                }
                else
                {
                    throw new Exception(Lang.Message("Extensao_de_arquivo_invalida"));
                }

                if (atualizarListaFonteDados)
                {
                    // validarListaDeArquivos is passed on to the validator. On failure, its
                    // message is shown as a warning and the file is not added.
                    var (sucesso, mensagem) = ValidarArquivoAdicionado(arquivo, dataset, validarListaDeArquivos);
                    if (sucesso) //Se passou nas validações, adiciona o arquivo, caso contrário não adiciona
                    {
                        AdicionarArquivoDeDados(arquivo, dataset, atualizarListaFonteDados, replicarToasAcoes);
                    }
                    else
                    {
                        CbMessageBox.Show(mensagem, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    }
                }
                else
                {
                    AdicionarArquivoDeDados(arquivo, dataset, atualizarListaFonteDados, replicarToasAcoes);
                }
            }
            catch (Exception ex)
            {
                // For an Excel file locked by another process, the exception's message text is
                // matched so that a specific warning naming the file is shown; every other
                // failure, including a lock on a txt or csv file, shows the raw message as an
                // error.
                if((ex.Message.Contains("being used by another process") || ex.Message.Contains("being used by another process") )&& 
                    (Path.GetExtension(arquivo) == ".xls" || Path.GetExtension(arquivo) == ".xlsx"))
                    CbMessageBox.Show(Lang.Message("O_arquivo_p0_ja_esta_aberto_em_outro_processo_ou_aplicativo_e_nao_pode_ser_acessado_pelo_Caseboard", arquivo), MessageBoxImagem.Aviso);
                else
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
