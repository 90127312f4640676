/*
 * A WPF window that runs Tesseract OCR ("por" language data) over image and PDF files of the
 * devices the user ticks, saving recognised text in each device's HashTableOCR under the file's
 * full path. On load it adds one checkbox per device. Each change to a device checkbox, a filter
 * checkbox or the minimum-size box calls GetArquivosDispositivosSelecionados, which rebuilds the
 * shared file list and TotalDeArquivos. The Processar button rebuilds that list, pairs each file
 * with its device Guid and runs a cancellable Parallel.For on a pool thread, marshalling progress
 * back through the Dispatcher. A BackgroundWorker is also wired with a sequential loop that uses
 * one shared engine.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using WebPWrapper;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Tesseract;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ProcessarOCR : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region Propriedades
        /// <summary>
        /// Hides the inherited member of the same name and simply forwards to Window.Title.
        /// </summary>
        public new string TituloJanela { get { return Title; } set { Title = value; } }

        public string IconeJanela { get; set; }
        public string Topo { get; set; }

        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows later changes to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }


        /// <summary>
        /// Replaced on each Processar click. That happens in the same synchronous block that shows
        /// btnCancelar, so the Cancel button never sees an older source.
        /// </summary>
        private System.Threading.CancellationTokenSource CancellationToken { get; set; }
        public bool AlteracaoPendente { get; set; }

        /// <summary>
        /// Written only by GetArquivosDispositivosSelecionados. It is the progress maximum and the
        /// "files checked" figure in the summaries.
        /// </summary>
        private int TotalDeArquivos { get; set; }

        private List<Aba> abas = new List<Aba>();
        public Dictionary<string, List<ResultadoHashComparacao>> DicionarioHashesEncontradas = new Dictionary<string, List<ResultadoHashComparacao>>();

        private readonly BackgroundWorker Worker = new BackgroundWorker();
        private List<Dispositivo> Dispositivos { get; set; } = new List<Dispositivo>();
        private List<Dispositivo> DispositivosSelecionados { get; set; } = new List<Dispositivo>();

        /// <summary>
        /// Cleared in place and then replaced by new filtered lists. Holders of an old reference
        /// can therefore miss later filtering.
        /// </summary>
        private List<FileInfo> ListaArquivosFiltrados { get; set; } = new List<FileInfo>();

        private Dictionary<string, string> DicionarioOCR { get; set; } = new Dictionary<string, string>();

        #endregion

        #region Constructors
        public ProcessarOCR(List<Dispositivo> listaDispositivos)
        {
            InitializeComponent();
            Dispositivos = listaDispositivos;
            TituloJanela = Lang.Label("Processar_OCR");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            Background = CorJanela;

            // The handlers are attached once here; reporting and cancellation are enabled so
            // ReportProgress and CancelAsync do not throw.
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
            Worker.WorkerSupportsCancellation = true;

        }


        #endregion

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UCRibbonAreaAbas area = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource,
            };
            // Only the icon and background strip of the ribbon header are kept visible in this
            // window.
            area.gridRibbon.Visibility = Visibility.Collapsed;
            area.gridAbas.Visibility = Visibility.Collapsed;
            area.gridIcone.Height = 40;
            area.ImgBackground.Width = 400;
            borderTopo.Child = area;

            foreach (var item in Dispositivos)
            {
                // Each device checkbox reports to Checkbox_Checked, so ticking a device
                // immediately refreshes the filtered list and the count.
                spEvidencias.Children.Add(new UCCheckBoxDispositivo(item, Checkbox_Checked));
            }

            ucProgressBar.progressBar.IsIndeterminate = false;
            ucProgressBar.progressBar.Progress = 0;

        }
        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // CancelAsync only sets CancellationPending, which Worker_DoWork checks before each
            // file. It does not cancel a Parallel.For run started by btnProcessar_Click.
            if (Worker.IsBusy)
            {
                Worker.CancelAsync();
            }
        }
        private async void btnProcessar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Refilters from the controls as they are at click time, so the run matches what
                // the count label shows.
                GetArquivosDispositivosSelecionados();
                var listaArquivos = new List<ArquivoOCR>();
                foreach (var dispositivo in DispositivosSelecionados)
                {
                    // Files are matched to devices by a string prefix of their directory. A file
                    // whose directory starts with the base paths of two selected devices is added
                    // once for each of them.
                    foreach (var item in ListaArquivosFiltrados.Where(x => x.Directory.ToString().StartsWith(dispositivo.CaminhoBase)))
                    {
                        listaArquivos.Add(new ArquivoOCR(item, dispositivo.Guid));
                    }
                }


                ucProgressBar.SetLabel(Lang.Message("Processando_OCR_p0_de_p1", 0, TotalDeArquivos));
                // The maximum is the filtered count, not listaArquivos.Count.
                ucProgressBar.progressBar.Maximum = TotalDeArquivos;

                ucProgressBar.Visibility = Visibility.Visible;

                WaitCursor cursorEspera = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                btnProcessar.Visibility = Visibility.Collapsed;
                btnCancelar.Visibility = Visibility.Visible;
                AlteracaoPendente = true;

                CancellationToken = new CancellationTokenSource();
                var token = CancellationToken.Token;

                // Cancel runs this callback synchronously on the thread that calls Cancel. Here
                // that is the UI thread in btnCancelar_Click, so the summary can touch controls
                // directly.
                token.Register(CancelarProcessamento);

                var count = 0;
                var caminheoApp = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // The traineddata folder is resolved relative to the executing assembly, not the
                // current directory.
                var caminhoLang = Path.Combine(caminheoApp, @"ExploradorCelular\Lib\Tesseract_Lang");

                // If the token is already cancelled when the task starts, or Parallel.For sees the
                // cancellation, the await throws OperationCanceledException. The first catch below
                // takes it.
                await Task.Run(() =>
                {
                    if (CancellationToken.IsCancellationRequested) return;

                    // The worker count is ceil(cores × 0.75 × 2). With 8 cores that is 12, with 6
                    // cores 9, and with 3 cores ceil(4.5) = 5.
                    Parallel.For(0, listaArquivos.Count, new ParallelOptions() { MaxDegreeOfParallelism = Convert.ToInt32(Math.Ceiling((Environment.ProcessorCount * 0.75) * 2.0)), CancellationToken = token },
                        (item, loopState) =>
                        {
                            ProcessarArquivosDoDispositivo(listaArquivos, item, caminhoLang, token, loopState);

                            // Invoke blocks this pool thread until the UI has updated the bar. The
                            // label reads the shared count before this iteration increments it, so
                            // the label can trail the bar.
                            Application.Current.Dispatcher.Invoke(() =>
                            {

                                ucProgressBar.SetLabel(Lang.Message("Processando_OCR_p0_de_p1", count, TotalDeArquivos));
                                ucProgressBar.progressBar.Progress += 1;
                            });

                            Interlocked.Increment(ref count);
                        });

                }, token);

                // On cancellation the registered callback has already shown the summary, so it is
                // not shown twice.
                if (!CancellationToken.IsCancellationRequested)
                    MostrarResultadoDeProcessamento();

            }
            catch (OperationCanceledException) when (CancellationToken?.IsCancellationRequested == true)
            {
            }
            catch (Exception erro)
            {
                // Restores the idle UI state on failure. AlteracaoPendente stays true.
                ucProgressBar.Visibility = Visibility.Collapsed;
                Mouse.OverrideCursor = Cursors.Arrow;
                btnProcessar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Collapsed;
                CbMessageBox.Show(erro.Message);
            }
        }
        /// <summary>
        /// One Parallel.For iteration. Stop keeps new iterations from starting once cancellation is
        /// seen.
        /// </summary>
        private void ProcessarArquivosDoDispositivo(List<ArquivoOCR> listaArquivos, int index, string caminhoLang, CancellationToken token, ParallelLoopState loopState)
        {
            if (token.IsCancellationRequested)
            {
                loopState.Stop();
                return;
            }
            using TesseractEngine engine = new TesseractEngine(caminhoLang, "por", EngineMode.Default);
            FileInfo arquivo = listaArquivos[index].Arquivo;
            // Looks up the device in DispositivosSelecionados as it is at this moment, by the Guid
            // captured when the list was built.
            var dispositivo = DispositivosSelecionados.First(d => d.Guid == listaArquivos[index].GuidDispositivo);
            // A failure on one file is swallowed so the remaining files keep processing. That file
            // simply gets no OCR entry.
            try
            {
                ProcessarOCRArquivo(dispositivo, arquivo, engine, false);
            }
            catch (Exception)
            {
            }
        }

        private void CancelarProcessamento()
        {
            // Cancellation ends with the same summary as a completed run.
            MostrarResultadoDeProcessamento();
        }

        private void MostrarResultadoDeProcessamento()
        {
            ucProgressBar.Visibility = Visibility.Collapsed;
            Mouse.OverrideCursor = Cursors.Arrow;
            // The extracted-text total sums HashTableOCR over every device passed to the window,
            // not only the selected ones. Entries from earlier runs are included.
            CbMessageBox.Show($"{Lang.Message("Captura_OCR_Concluida")} \n {Lang.Message("Total_de_arquivos_verificados_p0_DP", TotalDeArquivos)} \n {Lang.Message("Total_de_arquivos_com_textos_extraidos_p0_DP", Dispositivos.Sum(x => x.HashTableOCR.Count))}", Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            btnProcessar.Visibility = Visibility.Visible;
            btnCancelar.Visibility = Visibility.Collapsed;
        }

        #region Backgroud Worker

        /// <summary>
        /// The sequential path uses one engine for every file. The counter goes up even when a file
        /// fails, but progress is reported only on success, so reported numbers can skip values.
        /// </summary>
        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var counter = 1;
                using (TesseractEngine engine = new TesseractEngine(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"ExploradorCelular\Lib\Tesseract_Lang"), "por", EngineMode.Default))
                {
                    foreach (var dispositivo in DispositivosSelecionados)
                    {
                        foreach (var arquivo in ListaArquivosFiltrados.Where(x => x.Directory.ToString().StartsWith(dispositivo.CaminhoBase)))
                        {
                            if (Worker.CancellationPending)
                            {
                                // Returns without setting e.Cancel. RunWorkerCompleted still shows
                                // the normal summary.
                                Worker.CancelAsync();
                                return;
                            }

                            try
                            {
                                ProcessarOCRArquivo(dispositivo, arquivo, engine);
                                Worker.ReportProgress(counter);
                            }
                            catch (Exception)
                            {


                            }
                            counter++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box must run on the UI thread. The rethrow then puts the exception
                // into the completion arguments' Error.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                });
                throw;
            }

        }

        /// <summary>
        /// WebP files are decoded with WebPWrapper and converted to a Pix; other files go through
        /// Pix.LoadFromFile. The using declarations dispose the Pix and the page at method end.
        /// Both callers in this class pass false for abrirExplorador.
        /// </summary>
        public void ProcessarOCRArquivo(Dispositivo dispositivo, FileInfo arquivo, TesseractEngine engine, bool abrirExplorador = false)
        {
            Pix img;
            string textResult;

            if (arquivo.Extension.ToLower() == ".webp")
            {
                img = PixConverter.ToPix(new WebP().Load(arquivo.FullName));
                using var pixImagem = img;
                using var page = engine.Process(img);
                textResult = page.GetText();
                // Text counts as found only if something remains after removing tabs and line
                // breaks and trimming. " \n\r" is not stored; "abc\n" is stored unchanged as
                // "abc\n". A later run overwrites the entry for the same path.
                if (!string.IsNullOrEmpty(Regex.Replace(page.GetText(), @"\t|\n|\r", "").Trim()))
                {
                    dispositivo.HashTableOCR[arquivo.FullName] = textResult;
                }
            }
            else
            {
                img = Pix.LoadFromFile(arquivo.FullName);
                using var pixImagem = img;
                using var page = engine.Process(img);
                textResult = page.GetText();
                if (!string.IsNullOrEmpty(Regex.Replace(page.GetText(), @"\t|\n|\r", "").Trim()))
                {
                    dispositivo.HashTableOCR[arquivo.FullName] = textResult;
                }
            }

            if (abrirExplorador)
            {
                // Opens a PesquisarOCR window for this one device after its file is processed.
                var proc = new PesquisarOCR(new List<Dispositivo>() { dispositivo });
                proc.Show();
            }
        }

        /// <summary>
        /// Raised on the UI thread. ProgressPercentage carries the file counter from Worker_DoWork,
        /// not a percentage, and a zero value is ignored.
        /// </summary>
        void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage > 0)
            {
                ucProgressBar.SetLabel(Lang.Message("Processando_OCR_p0_de_p1", e.ProgressPercentage, TotalDeArquivos));
                ucProgressBar.Next();
            }
        }

        void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                ucProgressBar.Visibility = Visibility.Collapsed;
                Mouse.OverrideCursor = Cursors.Arrow;
                CbMessageBox.Show($"{Lang.Message("Captura_OCR_Concluida")} \n {Lang.Message("Total_de_arquivos_verificados_p0_DP", TotalDeArquivos)} \n {Lang.Message("Total_de_arquivos_com_textos_extraidos_p0_DP", Dispositivos.Sum(x => x.HashTableOCR.Count))}", Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                btnProcessar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Collapsed;

            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message);
            }

        }
        #endregion

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Registered callbacks run inside this call, so the summary appears before the
                // parallel loop has fully stopped.
                CancellationToken.Cancel();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Shared handler for the device and filter checkboxes. The null checks make it do nothing
        /// when it is raised before these named controls exist.
        /// </summary>
        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (spEvidencias != null && ckIgnorarFormatoThumbs != null && ckIgnorarContemThumbs != null && ckMenoresQue != null)
                {
                    if (((System.Windows.Controls.CheckBox)sender).Name == "ckMenoresQue")
                    {
                        // The size box can be edited only while its checkbox is ticked. Focus is
                        // moved there so the user can type a value right away.
                        tbTamanhoMenor.IsReadOnly = (bool)!ckMenoresQue.IsChecked;

                        if ((bool)ckMenoresQue.IsChecked)
                        {
                            tbTamanhoMenor.Focus();
                        }
                    }

                    if (((System.Windows.Controls.CheckBox)sender).Name == "ckMaioresQue")
                    {
                        tbTamanhoMaior.IsReadOnly = (bool)!ckMaioresQue.IsChecked;

                        if ((bool)ckMaioresQue.IsChecked)
                        {
                            tbTamanhoMaior.Focus();
                        }
                    }

                    // Errors from refiltering, such as a size text that cannot be parsed, are
                    // swallowed here and the previous list is left as it is.
                    GetArquivosDispositivosSelecionados();
                }

            }
            catch (Exception)
            {
            }

        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Space is blocked here because a WPF TextBox does not raise PreviewTextInput for
                // it, so the numeric filter below never sees it.
                if (e.Key == Key.Space)
                {
                    e.Handled = true;
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Only one decimal separator is allowed. With "1,5" already typed, a further "."
                // or "," is rejected.
                if (e.Text == "." || e.Text == ",")
                {
                    if (((TextBox)sender).Text.Contains(".") || ((TextBox)sender).Text.Contains(","))
                    {
                        e.Handled = true;
                        return;
                    }

                }
                // Input made up only of characters other than digits and separators is rejected.
                // For example, "a" is blocked while "7" and "," pass.
                Regex regex = new Regex(@"^[^0-9.,]+$");

                e.Handled = regex.IsMatch(e.Text);

            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbTamanhoMenor_TextChanged(object sender, TextChangedEventArgs e)
        {

            try
            {
                // Clearing the box does not refilter, so the last list and count stay.
                if (!string.IsNullOrEmpty(tbTamanhoMenor.Text))
                {
                    GetArquivosDispositivosSelecionados();
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void GetArquivosDispositivosSelecionados()
        {
            ListaArquivosFiltrados.Clear();

            DispositivosSelecionados = spEvidencias.Children.OfType<UCCheckBoxDispositivo>().Where(disp => disp.cbDispositivo.IsChecked == true).Select(x => x.DispositivoCelular).ToList();
            foreach (var item in DispositivosSelecionados.Select(x => x.ListaArquivos).ToList())
            {
                // Image files come from the helper's selection. PDFs are added separately, so PDFs
                // are included unless their own checkbox excludes them.
                ListaArquivosFiltrados.AddRange(ExploradorCelularesHelper.GetListaArquivosImagem(item));
                ListaArquivosFiltrados.AddRange(item.Where(x => x.Extension.ToLower() == ".pdf"));
            }

            if (ckIgnorarFormatoThumbs.IsChecked == true)
            {
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Extension.ToLower() != ".thumb").ToList();
            }
            if (ckIgnorarFormatoPDF.IsChecked == true)
            {
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Extension.ToLower() != ".pdf").ToList();
            }
            if (ckIgnorarContemThumbs.IsChecked == true)
            {
                // Removes the extension text from the name before the check. "IMG_Thumb01.jpg" is
                // dropped, while a file whose only "thumb" is in its extension is not.
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => !lis.Name.Replace(lis.Extension, "").ToLower().Contains("thumb")).ToList();
            }
            if (ckMenoresQue.IsChecked == true && !string.IsNullOrEmpty(tbTamanhoMenor.Text))
            {
                // Values are megabytes, and a comma is accepted as the decimal mark. "1,5" becomes
                // 1.5 × 1024 × 1024 = 1572864 bytes. Files at or below this size are dropped, so
                // only larger ones remain.
                var tamanhoMinimo = Convert.ToDouble(tbTamanhoMenor.Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) * 1024 * 1024;
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Length > tamanhoMinimo).ToList();
            }
            if (ckMaioresQue.IsChecked == true && !string.IsNullOrEmpty(tbTamanhoMaior.Text))
            {
                // Keeps files strictly smaller than the value. "2" gives 2097152 bytes, so a file
                // of exactly 2 MB is dropped.
                var tamanhoMaximo = Convert.ToDouble(tbTamanhoMaior.Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) * 1024 * 1024;
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Length < tamanhoMaximo).ToList();
            }
            // This count feeds the on-screen label, the progress maximum and both summaries.
            TotalDeArquivos = ListaArquivosFiltrados.Count;
            txtQuantidadeArquivos.Text = TotalDeArquivos.ToString();
        }
    }
}
