/*
 * A WPF window builds an ordered list of .cbi import-configuration files, saves and reopens that
 * list as an encrypted .cbli file, and runs every configuration in one background pass. Ribbon
 * commands bound in the constructor drive the editing methods, and the run starts in ExecutarLote,
 * which parses the configurations on the UI thread and then starts a BackgroundWorker to load data
 * tables, apply column actions and call ImportadorHelper.ExecutarImportacao. On completion the
 * counts from the import log fill a summary grid, and the imported entities and links go to a
 * SaidaDeDados dialog and then back to the calling window. ListaSalvaNoArquivo is compared with
 * PrepararListaParaSalvar to detect unsaved edits before opening another list or closing.
 */
using System.Windows;
using _solrezo.Languages;
using System;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections.Generic;
using _solrezo.Caseboard.SEC;
using System.Windows.Controls;
using System.Linq;
using System.Collections;
using Newtonsoft.Json;
using _solrezo.Caseboard.UI.Analise;
using System.Windows.Documents;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using FileInfo = System.IO.FileInfo;
using Application = System.Windows.Application;
using DataFormats = System.Windows.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;
using Cursors = System.Windows.Input.Cursors;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ImportarEmLote.xaml
    /// </summary>
    public partial class ImportarEmLote : ChromelessWindow
    {
        #region Comandos Personalizados
        /// <summary>
        /// Static commands shared by every instance; the ribbon buttons built in
        /// PreencherAbasERibbons raise them, and each window attaches its own handlers in
        /// CarregarEventosRoteados.
        /// </summary>
        public static RoutedCommand btnAdicionarArquivo = new RoutedCommand();
        public static RoutedCommand btnAbrirImportacao = new RoutedCommand();
        public static RoutedCommand btnSalvarImportacao = new RoutedCommand();
        public static RoutedCommand btnSalvarComoImportacao = new RoutedCommand();
        public static RoutedCommand btnExecutarImportacao = new RoutedCommand();
        public static RoutedCommand btnCancelarImportacao = new RoutedCommand();


        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public System.Windows.Media.Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows any later change to CorJanela.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        /// <summary>
        /// Criar Comandos Personalizados
        /// </summary>
        private void CarregarEventosRoteados()
        {
            // The bindings must be on this window so the commands raised by the ribbon buttons
            // reach these handlers; a RoutedCommand with no binding on its route reports
            // CanExecute as false.
            this.CommandBindings.Add(new CommandBinding(btnAdicionarArquivo, btnAdicionarArquivo_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAbrirImportacao, btnAbrirImportacao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvarImportacao, btnSalvarImportacao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvarComoImportacao, btnSalvarComoImportacao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExecutarImportacao, btnExecutarImportacao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnCancelarImportacao, btnCancelarImportacao_Executed));
        }

        /// <summary>
        /// Filled in ChromelessWindow_Loaded and handed to UCRibbonAreaAbas, which draws the
        /// ribbon.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Kept as fields so the run, cancel and completion code can swap the Import and Cancel
        /// buttons.
        /// </summary>
        private UCRibbonButton ucBtnImportar;
        private UCRibbonButton ucBtnCancelar;


        /// <summary>
        /// Cria as abas e os botões dos ribbons.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            #region Ribbon Arquivo de Importacao
            // A single tab holds every button: add file, then open/save/save-as, then
            // import/cancel, with separators between the groups.
            Aba AbaArquivo = new Aba("", false, true, "");

            BotaoRibbonHelper.CriarBotao(AbaArquivo, "Nova_Importacao", Lang.Label("Arquivo"), Lang.Label("Adicionar_Arquivo_de_Importacao_ML"), btnAdicionarArquivo);
            BotaoRibbonHelper.CriarSeparador(AbaArquivo);
            BotaoRibbonHelper.CriarBotao(AbaArquivo, "Abrir_Importacao", Lang.Label("Arquivo_de_Importacao"), Lang.Label("Abrir"), btnAbrirImportacao);
            BotaoRibbonHelper.CriarBotao(AbaArquivo, "Salvar_Importacao", Lang.Label("Arquivo_de_Importacao"), Lang.Label("Salvar"), btnSalvarImportacao);
            BotaoRibbonHelper.CriarBotao(AbaArquivo, "Salvar_Como_Importacao", Lang.Label("Arquivo_de_Importacao"), Lang.Label("Salvar_como"), btnSalvarComoImportacao);

            BotaoRibbonHelper.CriarSeparador(AbaArquivo);

            // The cast keeps a typed reference so Visibility can be toggled later.
            ucBtnImportar = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(AbaArquivo, "Executar_Importacao", Lang.Label("Importar"), Lang.Label("Executar_Importacao"), btnExecutarImportacao);
            ucBtnCancelar = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(AbaArquivo, "Abortar_Workflow", Lang.Label("Importar"), Lang.Label("Cancelar"), btnCancelarImportacao);
            // Cancel starts hidden; btnExecutarImportacao_Executed shows it in place of Import,
            // and the cancel handler and Worker_RunWorkerCompleted swap them back.
            ucBtnCancelar.Visibility = Visibility.Collapsed;

            abas.Add(AbaArquivo);
            #endregion
        }

        #endregion

        #region Importador
        /// <summary>
        /// Ordered .cbi entries; this order is the run order and the order written to the .cbli
        /// file, and Indice is renumbered from 1 after every change.
        /// </summary>
        private List<ArquivoDeDados> ArquivosDeImportacao = new List<ArquivoDeDados>();
        /// <summary>
        /// One parsed configuration per entry of ArquivosDeImportacao, in the same order, rebuilt
        /// by CarregarCofiguracoes at the start of every run.
        /// </summary>
        private List<ConfiguracaoDeImportacaoCompleta> configuracoesDeImportacao = new List<ConfiguracaoDeImportacaoCompleta>();
        /// <summary>
        /// Empty means the list has never been saved or opened, which makes Save ask for a path and
        /// Save As fall back to Save.
        /// </summary>
        public string NomeDoArquivoImportadorSalvo = "";
        /// <summary>
        /// Exact pipe-joined text last written or read; it matches PrepararListaParaSalvar only
        /// while the list is unchanged, including its order.
        /// </summary>
        public string ListaSalvaNoArquivo = "";

        /// <summary>
        /// These three result containers are recreated by ExecutarImportacao on each run and filled
        /// by ImportadorHelper on the worker thread.
        /// </summary>
        private List<Entidade> entidadesImportadas;
        private List<Ligacao> ligacoesImportadas;
        private Hashtable hashLogImportacao;
        /// <summary>
        /// Set by the Closing handler when a run is still going, so the completion handler skips
        /// all UI work on the closed window.
        /// </summary>
        private bool janelaFechada = false;

        /// <summary>
        /// A single worker per window; IsBusy is checked before starting, because RunWorkerAsync on
        /// a busy worker throws.
        /// </summary>
        readonly BackgroundWorker Worker = new BackgroundWorker();

        private List<ErroImportador> erros { get; set; }

        /// <summary>
        /// Its runtime type picks the Ferramenta value and the way results are handed back in
        /// Worker_RunWorkerCompleted.
        /// </summary>
        private object JanelaChamadora { get; set; }

        /// <summary>
        /// Carrega a Janela do Editor de Arquivo de Importação
        /// </summary>
        /// <param name="janelaChamadora">Referência da janela que invocou a camada de importação</param>
        public ImportarEmLote(object janelaChamadora = null, string arquivoLote = "")
        {
            // Any exception during setup is shown in a message box instead of reaching the code
            // that creates the window.
            try
            {
                InitializeComponent();
                CarregarEventosRoteados();
                JanelaChamadora = janelaChamadora;
                // Only stored here; ChromelessWindow_Loaded opens it after the ribbon is built.
                ArquivoLote = arquivoLote;

                // One Drop handler serves both files dropped from outside and rows dragged within
                // the grid to reorder them.
                gbArquivosDeImportacao.Drop += GbArquivosDeImportacao_Drop;

                TituloJanela = Lang.Label("Importar_em_Lote");
                IconeJanela = "ImportarDados";
                Topo = "Topo_Importar_Dados";
                CorJanela = Application.Current.Resources["CorImportador"] as SolidColorBrush;
                this.Background = CorJanela;
                sbStatusBar.Background = CorJanela;
                // Needed for the CancelAsync calls in the cancel and Closing handlers; without it
                // BackgroundWorker throws InvalidOperationException on CancelAsync.
                Worker.WorkerSupportsCancellation = true;

                // DoWork runs on a pool thread, while ProgressChanged and RunWorkerCompleted are
                // raised back on the UI thread that started the worker.
                Worker.DoWork += Worker_DoWork;
                Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
                Worker.ProgressChanged += Worker_ProgressChanged;
                // Required for the ReportProgress calls in DoWork and ImportadorHelper; without it
                // ReportProgress throws InvalidOperationException.
                Worker.WorkerReportsProgress = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Path of a .cbli list passed by the caller; empty means the window starts with an empty
        /// list.
        /// </summary>
        private string ArquivoLote { get; set; }
        /// <summary>
        /// When true, Closing skips the save prompt; it is set just before closing once results
        /// have been delivered.
        /// </summary>
        public bool FecharSemPerguntar { get; set; }

        /// <summary>
        /// Reads and decrypts the whole file, splits it on '|', and adds each non-empty part
        /// through AdicionarArquivo, so the extension and duplicate checks still apply. For
        /// "a.cbi|b.cbi|" the split gives "a.cbi", "b.cbi" and a trailing "" that is skipped.
        /// </summary>
        private void AbrirImportacaoEmLote(string arquivo)
        {
            string ConteudoArquivo = Crypto4sec.Decifrar(File.ReadAllText(arquivo), "<CHAVE_DE_CIFRAGEM>");

            // Cleared only after the read and decryption succeed, so a file that fails to open
            // leaves the current list intact.
            ArquivosDeImportacao.Clear();

            string[] Arquivos = ConteudoArquivo.Split("|");

            foreach (string arqMapa in Arquivos)
            {
                if (!string.IsNullOrEmpty(arqMapa))
                {
                    AdicionarArquivo(arqMapa);
                }
            }

            // The decrypted text is kept as the saved state; if any part was rejected by
            // AdicionarArquivo, PrepararListaParaSalvar no longer matches it and the list counts
            // as modified.
            NomeDoArquivoImportadorSalvo = arquivo;
            ListaSalvaNoArquivo = ConteudoArquivo;
        }

        private void AdicionarArquivo(string arquivo)
        {
            // The extension comparison is case-sensitive, so a path ending in ".CBI" is rejected
            // here.
            if (Path.GetExtension(arquivo) != ".cbi")
            {
                CbMessageBox.Show(Lang.Message("Extensao_de_arquivo_invalida") + Path.GetExtension(arquivo), MessageBoxImagem.Erro);
                return;
            }

            // Duplicates are found by exact string equality of the path, so the same file reached
            // through a different spelling of the path is accepted again.
            ArquivoDeDados arq = ArquivosDeImportacao.FirstOrDefault((arq) => arq.NomeArquivo == arquivo);
            if (arq != null)
            {
                CbMessageBox.Show(Lang.Message("O_arquivo_p0_ja_esta_na_lista_de_arquivos", arquivo), MessageBoxImagem.Erro);
                return;
            }

            ArquivosDeImportacao.Add(new ArquivoDeDados { NomeArquivo = arquivo });
            // The grid is refreshed after every single addition, so adding n files rebinds it n
            // times.
            AtualizarVisualizacaoArquivoDeImportacao();
        }

        /// <summary>
        /// Renumbers Indice from 1 in list order, then rebinds the grid; ItemsSource is set to null
        /// first because List&lt;T&gt; raises no change notifications and reassigning the same
        /// reference would not refresh the rows.
        /// </summary>
        private void AtualizarVisualizacaoArquivoDeImportacao()
        {
            try
            {
                int i = 1;
                foreach (ArquivoDeDados arq in ArquivosDeImportacao)
                {
                    arq.Indice = i;
                    i++;
                }

                // Tag is converted to an int before the rebind and written back after it; a null
                // Tag becomes 0, and a value that cannot be converted throws into the catch below.
                int w = Convert.ToInt32(dgArquivosDeDados.Tag);

                dgArquivosDeDados.ItemsSource = null;
                dgArquivosDeDados.ItemsSource = ArquivosDeImportacao;
                dgArquivosDeDados.Visibility = Visibility.Visible;

                dgArquivosDeDados.Tag = w;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Refuses an empty list. Without a remembered path it asks for one; otherwise it
        /// overwrites the remembered file without asking. It then rebuilds the pipe-joined text,
        /// encrypts it, writes it and remembers the path.
        /// </summary>
        private void SalvarImportacao()
        {
            if (ArquivosDeImportacao.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_arquivos_de_importacao_para_serem_gravados"), Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }

            string nomeArq = "";

            if (string.IsNullOrEmpty(NomeDoArquivoImportadorSalvo))
            {
                // AddExtension with DefaultExt appends ".cbli" when the typed name has no
                // extension.
                var saveFileDialog = new SaveFileDialog
                {
                    Filter = Lang.Label("Arquivo_de_Importacao_em_Lote") + "|*.cbli;",
                    AddExtension = true,
                    DefaultExt = ".cbli"
                };

                // Cancelling the dialog leaves both the remembered path and the saved text
                // unchanged.
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                nomeArq = saveFileDialog.FileName;
            }
            else
            {
                nomeArq = NomeDoArquivoImportadorSalvo;
            }

            ListaSalvaNoArquivo = PrepararListaParaSalvar();

            // The same key as in AbrirImportacaoEmLote, which the round trip needs to decrypt the
            // file again.
            var cifrarString = Crypto4sec.Cifrar(ListaSalvaNoArquivo, "<CHAVE_DE_CIFRAGEM>");

            File.WriteAllText(nomeArq, cifrarString);

            NomeDoArquivoImportadorSalvo = nomeArq;
        }

        /// <summary>
        /// Only reached with a remembered path, because FileInfo on an empty string throws; the
        /// handler routes that case to SalvarImportacao instead. The dialog opens in the folder of
        /// the current file with a suggested copy name.
        /// </summary>
        private void SalvarComoImportacao()
        {
            if (ArquivosDeImportacao.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_arquivos_de_importacao_para_serem_gravados"), Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }

            var arq = new FileInfo(NomeDoArquivoImportadorSalvo);
            var saveFileDialog = new SaveFileDialog
            {
                Filter = Lang.Label("Arquivo_de_Importacao_em_Lote") + "|*.cbli;",
                AddExtension = true,
                DefaultExt = ".cbli",
                InitialDirectory = arq.DirectoryName,
                FileName = arq.Name.Replace(arq.Extension, Lang.Label("Copia") + arq.Extension),
            };

            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            ListaSalvaNoArquivo = PrepararListaParaSalvar();

            var cifrarString = Crypto4sec.Cifrar(ListaSalvaNoArquivo, "<CHAVE_DE_CIFRAGEM>");
            File.WriteAllText(saveFileDialog.FileName, cifrarString);

            // After Save As the new file becomes the target of later plain Save calls.
            NomeDoArquivoImportadorSalvo = saveFileDialog.FileName;
        }

        /// <summary>
        /// Appends every path followed by '|', so the text always ends with a separator and an
        /// empty list gives "". For C:\a.cbi and C:\b.cbi it returns "C:\a.cbi|C:\b.cbi|".
        /// </summary>
        private string PrepararListaParaSalvar()
        {
            string listaSalvar = "";

            foreach (ArquivoDeDados arq in ArquivosDeImportacao)
            {
                listaSalvar += arq.NomeArquivo + "|";
            }

            return listaSalvar;
        }

        /// <summary>
        /// Runs on the UI thread. Configurations are parsed first because the second check in
        /// VerificarSeArquivosExistem walks the data files listed inside them.
        /// </summary>
        private void ExecutarLote()
        {
            CarregarCofiguracoes();

            if (! VerificarSeArquivosExistem()) 
            {
                return;
            }

            // The progress bar is shown before the worker starts so labels reported from DoWork
            // have somewhere to appear.
            ucProgressBar.Visibility = Visibility.Visible;

            Worker.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilt on each run, so edits made to the .cbi files since the last run are picked up.
        /// Each file is decrypted with the shared key and must hold a JSON object, since
        /// JObject.Parse throws otherwise.
        /// </summary>
        private void CarregarCofiguracoes()
        {
            configuracoesDeImportacao.Clear();

            foreach (ArquivoDeDados arqDados in ArquivosDeImportacao)
            {
                string ConteudoArquivo = Crypto4sec.Decifrar(File.ReadAllText(arqDados.NomeArquivo), "<CHAVE_DE_CIFRAGEM>");
                JObject json = JObject.Parse(ConteudoArquivo);

                var info = new FileInfo(arqDados.NomeArquivo);

                ConfiguracaoDeImportacaoCompleta cdi = new ConfiguracaoDeImportacaoCompleta();
                // Only the file name without its folder is set before the deserializer fills the
                // rest of the configuration and its board.
                cdi.ConfiguracaoDeImportacao.NomeDoArquivoDeImportacao = info.Name;

                Serializador.DesserializarImportador(cdi.Board, cdi.ConfiguracaoDeImportacao, json);

                configuracoesDeImportacao.Add(cdi);
            }
        }

        /// <summary>
        /// Checks every .cbi path first, then every data file that each parsed configuration
        /// references, and stops at the first missing one with a message naming it; false keeps
        /// ExecutarLote from starting the worker.
        /// </summary>
        private bool VerificarSeArquivosExistem()
        {
            foreach (ArquivoDeDados arqDados in ArquivosDeImportacao)
            {
                if (!File.Exists(arqDados.NomeArquivo))
                {
                    CbMessageBox.Show(Lang.Message("Arquivo_de_importacao_p0_nao_encontrado", arqDados.NomeArquivo), Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return false;
                }
            }

            foreach (ConfiguracaoDeImportacaoCompleta configuracao in configuracoesDeImportacao)
            {
                foreach (ArquivoDeDados arqDados in configuracao.ConfiguracaoDeImportacao.ArquivosDeDados)
                {
                    if (!File.Exists(arqDados.NomeArquivo))
                    {
                        CbMessageBox.Show(Lang.Message("Arquivo_de_dados_p0_nao_encontrado", arqDados.NomeArquivo), Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs on the worker thread. For each configuration it clears its tables and loads each
        /// data file keyed by its path: .txt and .csv use the first table, .xls and .xlsx the table
        /// at PlanilhaSelecionada, and any other extension is skipped without a message.
        /// </summary>
        private void CarregarArquivosDeDados()
        {
            foreach (ConfiguracaoDeImportacaoCompleta cdi in configuracoesDeImportacao)
            {
                cdi.DataTablesParaImportacao.Clear();
                foreach (ArquivoDeDados arqDados in cdi.ConfiguracaoDeImportacao.ArquivosDeDados)
                {
                    DataSet dtSetArquivo = null;

                    // Case-sensitive like the other extension checks, so ".CSV" or ".XLSX" files
                    // load nothing.
                    if (Path.GetExtension(arqDados.NomeArquivo) == ".txt" || Path.GetExtension(arqDados.NomeArquivo) == ".csv")
                    {
                        dtSetArquivo = ImportadorHelper.LerArquivoTxtCsv(cdi.ConfiguracaoDeImportacao, arqDados.NomeArquivo, 0);
                        // Copy gives a standalone table with the same structure and rows, kept in
                        // the dictionary apart from the DataSet; a second entry with the same path
                        // makes Add throw, which ends the run through e.Error.
                        cdi.DataTablesParaImportacao.Add(arqDados.NomeArquivo, dtSetArquivo.Tables[0].Copy());
                    }
                    else if (Path.GetExtension(arqDados.NomeArquivo) == ".xls" || Path.GetExtension(arqDados.NomeArquivo) == ".xlsx")
                    {
                        dtSetArquivo = ImportadorHelper.LerArquivoExcel(cdi.ConfiguracaoDeImportacao, arqDados.NomeArquivo, 0);
                        cdi.DataTablesParaImportacao.Add(arqDados.NomeArquivo, dtSetArquivo.Tables[cdi.ConfiguracaoDeImportacao.PlanilhaSelecionada].Copy());
                    }
                }
            }
        }

        /// <summary>
        /// Each configuration's column actions are applied in their stored order to that
        /// configuration's tables; it must run after CarregarArquivosDeDados has filled them.
        /// </summary>
        private void AplicarAcoesNasColunas()
        {
            foreach (ConfiguracaoDeImportacaoCompleta cdi in configuracoesDeImportacao)
            {
                foreach (AcaoDaColuna acao in cdi.ConfiguracaoDeImportacao.AcoesDasColunas)
                {
                    AcaoEmColunas.AplicarAcao(cdi.DataTablesParaImportacao, acao);
                }
            }
        }

        /// <summary>
        /// Creates fresh result containers, sums the rows of every loaded table to set the progress
        /// maximum, and passes everything to ImportadorHelper together with the worker and the
        /// error grid. With tables of 100 and 50 rows the maximum is 150, one step per row.
        /// </summary>
        private void ExecutarImportacao()
        {
            entidadesImportadas = new List<Entidade>();
            ligacoesImportadas = new List<Ligacao>();
            hashLogImportacao = new Hashtable();

            int totalDeLinhas = 0;

            foreach (ConfiguracaoDeImportacaoCompleta cdi in configuracoesDeImportacao)
            {
                foreach (DataTable dtArquivo in cdi.DataTablesParaImportacao.Values)
                {
                    totalDeLinhas += dtArquivo.Rows.Count;
                }
            }

            // The worker thread cannot touch WPF controls, so the bar and error grid are reset
            // through the dispatcher; Invoke waits until that is done before the import starts.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ucProgressBar.progressBar.IsIndeterminate = false;
                ucProgressBar.progressBar.Progress = 0;
                ucProgressBar.progressBar.Maximum = totalDeLinhas;
                dgErrosImportacao.Items.Clear();
            }));

            ImportadorHelper.ExecutarImportacao(configuracoesDeImportacao, entidadesImportadas, ligacoesImportadas, hashLogImportacao, Worker, dgErrosImportacao);
        }



        #endregion

        #region Eventos

        /// <summary>
        /// The value 2 passed to ReportProgress is a signal meaning "replace the label", not a
        /// percentage. Loading, column actions and import must run in this order, and any exception
        /// thrown here arrives in RunWorkerCompleted as e.Error.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Worker.ReportProgress(2, Lang.Label("Carregando_arquivos_de_dados"));
            CarregarArquivosDeDados();
            Worker.ReportProgress(2, Lang.Label("Aplicando_acoes_nas_colunas"));
            AplicarAcoesNasColunas();

            ExecutarImportacao();
        }

        /// <summary>
        /// Decodes the progress value: 0 with a state names the file being imported and enlarges
        /// the card to height 80; 2 sets the label from the state; any other value, including 0
        /// with a null state, counts as one row and advances the bar by 1.
        /// </summary>
        void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 0 && e.UserState != null)
            {
                ucProgressBar.Card.Height = 80;
                ucProgressBar.SetLabel(Lang.Message("Importando_arquivo_p0", e.UserState.ToString()));
            }
            else if (e.ProgressPercentage == 2)
            {
                ucProgressBar.SetLabel(e.UserState.ToString());
            }
            else
            {
                ucProgressBar.progressBar.Progress += 1;
            }
        }

        /// <summary>
        /// Returns early if the window closed during the run. Otherwise it restores the buttons,
        /// shows any error and stops, or fills the summary grid from the import log and hands the
        /// results to SaidaDeDados.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (janelaFechada)
                return;

            ucProgressBar.Visibility = Visibility.Collapsed;
            ucBtnImportar.Visibility = Visibility.Visible;
            ucBtnCancelar.Visibility = Visibility.Collapsed;

            if (e.Error != null)
            {
                CbMessageBox.Show(e.Error.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }


            foreach (DictionaryEntry entrada in hashLogImportacao)
            {
                // Each log entry becomes a one-element array of an anonymous key/value pair; a
                // value that is not a boxed int makes this cast throw InvalidCastException.
                var dados = new[] { new { Key = entrada.Key.ToString(), Valor = (int)entrada.Value } };
                dgSumarioImportacao.Items.Add(dados);
            }

            // Marks the first summary column's header as sorted ascending.
            dgSumarioImportacao.Columns[0].SortDirection = System.ComponentModel.ListSortDirection.Ascending;



            // The caller's runtime type selects the Ferramenta passed to SaidaDeDados, and each
            // result dialog is owned by this window.
            if (JanelaChamadora != null)
            {
                SaidaDeDados saida = null;

                if (JanelaChamadora is AnaliseDeVinculos)
                    saida = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.AnaliseDeVinculos, JanelaChamadora) { Owner = this };
                else if (JanelaChamadora is MapaMain)
                    saida = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.Mapa, JanelaChamadora) { Owner = this };
                else if (JanelaChamadora is PadroesTemporais)
                    saida = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.PadroesTemporais, JanelaChamadora) { Owner = this };
                else if (JanelaChamadora is GraficoMain)
                    saida = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.Grafico, JanelaChamadora) { Owner = this };

                // Results are delivered only when the dialog returns true; for every caller type
                // checked below, this window then closes without the save prompt.
                if (saida.ShowDialog() == true)
                {
                    if (JanelaChamadora is AnaliseDeVinculos)
                    {
                        FecharSemPerguntar = true;
                        Close();
                    }
                    else if (JanelaChamadora is PadroesTemporais)
                    {
                        // The caller's lists are replaced only when at least one entity or link
                        // came back; either way this window closes.
                        if ((saida._entidadesRetorno.Count() > 0) || (saida._ligacoesRetorno.Count() > 0))
                        {
                            var padroesTemporais = JanelaChamadora as PadroesTemporais;

                            // The caller's current list objects are emptied before its properties
                            // are pointed at the returned lists.
                            padroesTemporais.EntidadesImportadas.Clear();
                            padroesTemporais.LigacoesImportadas.Clear();

                            padroesTemporais.EntidadesImportadas = saida._entidadesRetorno;
                            padroesTemporais.LigacoesImportadas = saida._ligacoesRetorno;
                            padroesTemporais.Focus();
                        }

                        FecharSemPerguntar = true;
                        Close();
                    }
                    else if (JanelaChamadora is MapaMain)
                    {
                        if ((saida._entidadesRetorno.Count() > 0) || (saida._ligacoesRetorno.Count() > 0))
                        {
                            var mapaMain = JanelaChamadora as MapaMain;

                            mapaMain._entidadesImportadas.Clear();
                            mapaMain._ligacoesImportadas.Clear();

                            mapaMain._entidadesImportadas = saida._entidadesRetorno;
                            mapaMain._ligacoesImportadas = saida._ligacoesRetorno;
                            mapaMain.Focus();

                            // The map also loads the returned data itself, labelled as coming from
                            // the import layer.
                            mapaMain.CarregarDadosRecebidosDeOutraFerramenta(saida._entidadesRetorno, saida._ligacoesRetorno, Lang.Label("Camada_de_Importacao"));
                        }

                        FecharSemPerguntar = true;
                        Close();
                    }
                    else if (JanelaChamadora is GraficoMain)
                    {
                        if ((saida._entidadesRetorno.Count() > 0) || (saida._ligacoesRetorno.Count() > 0))
                        {
                            var graficoMain = JanelaChamadora as GraficoMain;

                            // The chart receives the results through InserirDados instead of
                            // having its lists replaced.
                            graficoMain.InserirDados(saida._entidadesRetorno, saida._ligacoesRetorno);
                            graficoMain.Focus();
                        }

                        FecharSemPerguntar = true;
                        Close();
                    }
                    
                }

                saida = null;
            }
            else
            {
                // With no calling tool, the results open for the importer itself with no owner, and this
                // window stays open.
                SaidaDeDados saida = new SaidaDeDados(entidadesImportadas, ligacoesImportadas, Ferramenta.Importador, null);
                // Modal dialog; this window stays open after it is dismissed.
                saida.ShowDialog();
            }
        }

        /// <summary>
        /// Each selected file goes through AdicionarArquivo, so a bad extension or duplicate shows
        /// its own message while the other files are still added.
        /// </summary>
        private void btnAdicionarArquivo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var openFileDialog = new OpenFileDialog
                {
                    Title = Lang.Label("Selecione_o_Arquivo"),
                    Filter = "Arquivo de Importação|*.cbi",
                    Multiselect = true
                };

                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                foreach (string nomeArquivoMapa in openFileDialog.FileNames)
                {
                    AdicionarArquivo(nomeArquivoMapa);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrirImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The prompt appears only for a list that has a remembered path and differs from
                // it; a never-saved list is replaced without asking. Yes saves first, No
                // continues, Cancel aborts the open.
                if ((!string.IsNullOrEmpty(NomeDoArquivoImportadorSalvo)) && (ListaSalvaNoArquivo != PrepararListaParaSalvar()))
                {
                    var Result = CbMessageBox.Show(Lang.Message("Deseja_salvar_o_modelo_de_importacao_atual"), Lang.Label("Importar_Dados"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                    if (Result == MessageBoxResult.Cancel)
                        return;
                    else if (Result == MessageBoxResult.Yes)
                        SalvarImportacao();
                }

                var openFileDialog = new OpenFileDialog
                {
                    Title = Lang.Label("Selecione_o_Arquivo"),
                    Filter = "Arquivo de Importação em Lote|*.cbli",
                    Multiselect = false
                };

                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                AbrirImportacaoEmLote(openFileDialog.FileName);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SalvarImportacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarComoImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Routes to SalvarImportacao when no path is remembered, because
                // SalvarComoImportacao builds a FileInfo from that path.
                if (string.IsNullOrEmpty(NomeDoArquivoImportadorSalvo))
                {
                    SalvarImportacao();
                }
                else
                {
                    SalvarComoImportacao();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExecutarImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A second click during a run is ignored instead of calling RunWorkerAsync on a
                // busy worker.
                if (Worker.IsBusy)
                    return;

                if (ArquivosDeImportacao.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Nao_ha_arquivos_de_importacao_para_serem_executados"), Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                // Buttons are swapped before ExecutarLote so Cancel is available while the worker
                // runs.
                ucBtnImportar.Visibility = Visibility.Collapsed;
                ucBtnCancelar.Visibility = Visibility.Visible;

                ExecutarLote();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelarImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // CancelAsync only sets CancellationPending; the worker stops early only if
                // ImportadorHelper, which receives the worker, checks that flag. The buttons are
                // swapped back here at once and again in RunWorkerCompleted.
                Worker.CancelAsync();
                ucBtnImportar.Visibility = Visibility.Visible;
                ucBtnCancelar.Visibility = Visibility.Collapsed;
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion


        /// <summary>
        /// Handles two kinds of drop. With file data, a first path ending in .cbli opens that list
        /// in place of the current one and the rest are ignored; otherwise every path is added. Any
        /// other data is a row dragged from dgArquivosDeDados_MouseMove and reorders the list.
        /// </summary>
        private void GbArquivosDeImportacao_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                OnDrop(e);
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] MyFileNames = (string[])e.Data.GetData(DataFormats.FileDrop);

                    if (Path.GetExtension(MyFileNames[0]) == ".cbli")
                    {
                        AbrirImportacaoEmLote(MyFileNames[0]);
                    }
                    else
                    {
                        foreach (string nomeArquivoMapa in MyFileNames)
                        {
                            AdicionarArquivo(nomeArquivoMapa);
                        }
                    }
                }
                else
                {
                    // linhaSelecionada is -1 until MouseMove has found a source row.
                    if (linhaSelecionada < 0)
                        return;

                    // e.GetPosition matches the GetPosition delegate, so the same row hit-test
                    // used for dragging finds the target row.
                    int indiceRowNoDrop = this.GetCurrentRowIndex(e.GetPosition);
                    if (indiceRowNoDrop < 0)
                        return;

                    if (indiceRowNoDrop == linhaSelecionada)
                        return;

                    // If you are dragging outside the DataGrid then don't do anything
                    if (indiceRowNoDrop >= dgArquivosDeDados.Items.Count)
                        return;

                    // Get the dragged ItemViewModel
                    ArquivoDeDados arquivosDragadoItemViewModel = this.ArquivosDeImportacao[linhaSelecionada];

                    // Find the place u have dropped
                    ArquivoDeDados arquivosRemovidoItemViewModel = this.ArquivosDeImportacao[indiceRowNoDrop];

                    // Remove the dragged ItemViewModel and insert in the place you have dropped

                    this.ArquivosDeImportacao.RemoveAt(linhaSelecionada);

                    this.ArquivosDeImportacao.IndexOf(arquivosRemovidoItemViewModel);
                    // Remove then insert at the target index: for A,B,C dragging index 0 to 2
                    // gives B,C then B,C,A; dragging 2 to 0 gives A,B then C,A,B.
                    this.ArquivosDeImportacao.Insert(indiceRowNoDrop, arquivosDragadoItemViewModel);

                    // Renumbers Indice after the move; the grid is then bound once more to the
                    // same list.
                    AtualizarVisualizacaoArquivoDeImportacao();

                    dgArquivosDeDados.ItemsSource = null;
                    dgArquivosDeDados.ItemsSource = this.ArquivosDeImportacao;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

            }
        }

        private void dgArquivosDeDados_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            
        }

        private void dgArquivosDeDados_LayoutUpdated(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The grid's SelectedIndex is used directly as a list index because the grid is bound to
        /// this very list; the grid is hidden once the list is empty.
        /// </summary>
        private void btnExcluirItemLista_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgArquivosDeDados.SelectedIndex >= 0)
                {
                    ArquivosDeImportacao.RemoveAt(dgArquivosDeDados.SelectedIndex);
                    AtualizarVisualizacaoArquivoDeImportacao();
                    if (ArquivosDeImportacao.Count == 0)
                        dgArquivosDeDados.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,  MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shared by MouseMove, which records the drag source, and Drop, which compares it with the
        /// target; it keeps its last value after a drag ends.
        /// </summary>
        int linhaSelecionada = -1;

        private void dgArquivosDeDados_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // A drag starts only while the left button is held and the element under the
                    // mouse sits directly inside a Grid or a Border.
                    System.Windows.DependencyObject parentElement = System.Windows.Media.VisualTreeHelper.GetParent((System.Windows.DependencyObject)e.OriginalSource);

                    if ((parentElement.GetType() == typeof(System.Windows.Controls.Grid)) || (parentElement.GetType() == typeof(System.Windows.Controls.Border)))
                    {
                        linhaSelecionada = this.GetCurrentRowIndex(e.GetPosition);
                        if (linhaSelecionada < 0)
                            return;

                        dgArquivosDeDados.SelectedIndex = linhaSelecionada;
                        // The item's ToString text is the drag payload; being plain text rather
                        // than FileDrop data sends the drop to the reorder branch. DoDragDrop
                        // blocks until the drop completes.
                        string selectedEmployee = dgArquivosDeDados.Items[linhaSelecionada].ToString();

                        if (string.IsNullOrEmpty(selectedEmployee))
                            return;

                        DragDrop.DoDragDrop(dgArquivosDeDados, selectedEmployee, DragDropEffects.Move);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

            }
        }

        /// <summary>
        /// Matches the GetPosition methods of both MouseEventArgs and DragEventArgs, so the hit
        /// test accepts either event.
        /// </summary>
        public delegate Point GetPosition(IInputElement element);

        /// <summary>
        /// Scans rows in order and returns the first whose bounds contain the point, or -1; rows
        /// without a generated container are treated as misses.
        /// </summary>
        private int GetCurrentRowIndex(GetPosition pos)
        {
            int curIndex = -1;
            for (int i = 0; i < dgArquivosDeDados.Items.Count; i++)
            {
                DataGridRow itm = GetRowItem(i);
                if (GetMouseTargetRow(itm, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }
        private DataGridRow GetRowItem(int index)
        {
            // Until all containers are generated every row returns null, so no row can be hit.
            if (dgArquivosDeDados.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;
            return dgArquivosDeDados.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        private bool GetMouseTargetRow(Visual theTarget, GetPosition position)
        {
            if (theTarget == null)
                return false;
            // The bounds and the point are both taken relative to the row itself, so they share
            // one coordinate space.
            Rect rect = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point point = position((IInputElement)theTarget);
            return rect.Contains(point);
        }

        /// <summary>
        /// Builds the ribbon, looks up the icon and header images by the resource keys set in the
        /// constructor, presets the bar as indeterminate until ExecutarImportacao gives it a
        /// maximum, and opens the list passed by the caller, if any.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                UCRibbonAreaAbas UCRAAJanela = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as System.Windows.Media.ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as System.Windows.Media.ImageSource
                };

                borderTopo.Child = UCRAAJanela;

                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.progressBar.Progress = 70;

                if (!string.IsNullOrEmpty(ArquivoLote))
                    AbrirImportacaoEmLote(ArquivoLote);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Unless FecharSemPerguntar is set, asks to save when the current list text differs from
        /// the saved text; a never-saved empty list gives "" on both sides, so there is no prompt.
        /// Cancel keeps the window open.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (FecharSemPerguntar)
                    return;

                if (ListaSalvaNoArquivo != PrepararListaParaSalvar())
                {
                    var Result = CbMessageBox.Show(Lang.Message("Deseja_salvar_o_modelo_de_importacao_atual"), Lang.Label("Importar_Dados"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                    if (Result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else if (Result == MessageBoxResult.Yes)
                        SalvarImportacao();
                }

                // A run in progress is flagged and asked to cancel; the window does not wait for
                // the worker, and the flag keeps RunWorkerCompleted from using the closed window.
                if (Worker.IsBusy)
                {
                    janelaFechada = true;
                    Worker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
