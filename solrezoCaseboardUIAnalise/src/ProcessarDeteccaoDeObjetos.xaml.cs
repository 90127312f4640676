/*
 * Lets the user pick devices, narrows their image files with checkbox and size filters, runs
 * object detection over the remaining files and reports totals in a message box.
 * PrepararListaDeArquivos rebuilds ListaArquivosFiltrados whenever a device checkbox, filter
 * checkbox or size text changes, and it first runs from the Loaded handler. The Processar click
 * runs detection on a thread-pool task with Parallel.For and collects hits into ObjetosDetectados
 * under a lock. Cancelar cancels the shared CancellationTokenSource and shows the partial result.
 * A BackgroundWorker wired in the constructor has its own sequential loop that also fills
 * ObjetosDetectados and ends in the same summary.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Alturos.Yolo.Model;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Syncfusion.Windows.Shared;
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

namespace _solrezo.Caseboard.UI.Analise
{

    public partial class ProcessarDeteccaoDeObjetos
    {

        /// <summary>
        /// Snapshot of the filtered file count, taken when processing starts. The progress bar
        /// maximum and the "p0 de p1" labels use it, so it stays 0 until the first run.
        /// </summary>
        private int TotalDeArquivos;

        /// <summary>
        /// Guards ObjetosDetectados.Add, because DetectarObjetoNoArquivo runs on several
        /// Parallel.For threads at once and List&lt;T&gt; does not support concurrent writes.
        /// </summary>
        private readonly object _bloqueioObjetos = new object();


        #region Propriedades

        #region Janela

        public string TituloJanela
        {
            get => Title;
            set => Title = value;
        }

        public string IconeJanela { get; set; }

        public string Topo { get; set; }

        public Brush CorJanela { get; set; }
        /// <summary>
        /// Derived from CorJanela through ImagemHelper on every read, so it follows later changes
        /// to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);

        #endregion

        private List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Set to true each time a summary is shown, including after a cancel.
        /// </summary>
        public bool AlteracaoPendente { get; set; }

        #endregion


        /// <summary>
        /// Sets the window chrome values first, then wires the BackgroundWorker handlers and flags,
        /// and finally adds the device checkboxes. The Loaded handler later builds the header from
        /// IconeJanela and Topo.
        /// </summary>
        public ProcessarDeteccaoDeObjetos(List<Dispositivo> dispositivos)
        {

            InitializeComponent();
            #region Janela

            TituloJanela = Lang.Label("Processar_Deteccao_de_Objetos");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
            #endregion
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
            Worker.WorkerSupportsCancellation = true;

            CarregarListaDispositivos(dispositivos);


        }

        public double Threshold { get; set; }

        /// <summary>
        /// Recreated on each Processar click and shared by the parallel loop,
        /// DetectarObjetoNoArquivo and btnCancelar_Click. It is null until the first run, which is
        /// why the cancel handler checks it.
        /// </summary>
        CancellationTokenSource CancellationToken { get; set; }

        public List<FileInfo> ListaArquivosFiltrados { get; set; } = new List<FileInfo>();

        public List<ArquivoYoloItem> ObjetosDetectados { get; set; } = new List<ArquivoYoloItem>();

        private readonly BackgroundWorker Worker = new BackgroundWorker();

        private void CarregarListaDispositivos(List<Dispositivo> dispositivos)
        {
            foreach (Dispositivo dispositivo in dispositivos)
            {
                // Each device gets its own control, and that control is given checkBox_Checked,
                // the handler that rebuilds the file list.
                spDispositivos.Children.Add(new UCCheckBoxDispositivo(dispositivo, checkBox_Checked));
            }
        }

        /// <summary>
        /// Rebuilds ListaArquivosFiltrados from scratch. It merges the image files of every checked
        /// device, applies each enabled filter in turn and shows the resulting count. It reads WPF
        /// controls, so it must run on the UI thread.
        /// </summary>
        private void PrepararListaDeArquivos()
        {
            // Returns without changing the list when any of these controls does not exist yet, so
            // it can be called before the window tree is complete.
            if (spDispositivos == null || cbIgnorarFormatoThumb == null || cbIgnorarNomeArquivoThumb == null || cbMenoresQue == null)
            {
                return;
            }
            ListaArquivosFiltrados = new List<FileInfo>();

            var dispositivosMarcados = spDispositivos.Children.OfType<UCCheckBoxDispositivo>().Where(dis => dis.cbDispositivo.IsChecked == true);
        
            foreach (var dispositivoCheck in dispositivosMarcados)
            {
                // Union appends each device's image files and drops repeats under FileInfo's
                // default equality.
                ListaArquivosFiltrados =
                    ListaArquivosFiltrados
                    .Union(ExploradorCelularesHelper.GetListaArquivosImagem(dispositivoCheck.DispositivoCelular.ListaArquivos)).ToList();
            }

            if (cbIgnorarFormatoThumb.IsChecked == true)
            {
                // The extension check ignores case, so both "a.THUMB" and "a.thumb" are removed.
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Extension.ToLower() != ".thumb").ToList();
            }
            if (cbIgnorarNomeArquivoThumb.IsChecked == true)
            {
                // Strips the extension from the name and drops any file whose remaining name
                // contains "thumb" in any case. For example, "IMG_Thumb01.jpg" becomes
                // "img_thumb01" and is removed. Replace removes every occurrence of the extension
                // text, not only the trailing one.
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => !lis.Name.Replace(lis.Extension, "").ToLower().Contains("thumb")).ToList();
            }

            if (cbMenoresQue.IsChecked == true && !string.IsNullOrEmpty(tbTamanhoMenor.Text))
            {
                double tamanhoMinimo = Convert.ToDouble(tbTamanhoMenor.Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) * 1024 * 1024;

                // Keeps only files strictly larger than that size, so a file of exactly 1572864
                // bytes is dropped.
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Length > tamanhoMinimo).ToList();

            }
            txtQuantidadeArquivos.Text = ListaArquivosFiltrados.Count.ToString();
        }

        #region Eventos

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The cbMenoresQue checkbox also decides whether the size box can be edited, and
                // it moves focus there when it becomes checked.
                if ((sender as CheckBox).Name == "cbMenoresQue")
                {
                    tbTamanhoMenor.IsReadOnly = (cbMenoresQue.IsChecked != true);

                    if (cbMenoresQue.IsChecked == true)
                    {
                        tbTamanhoMenor.Focus();
                    }
                }

                PrepararListaDeArquivos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // este evento previne de acontecer o bell sound quando apertar espaco

                if (e.Key == Key.Space)
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Refuses a second decimal separator: with "1.5" already typed, both "." and ","
                // are blocked.
                if (e.Text == "." || e.Text == ",")
                {
                    if (((TextBox)sender).Text.Contains(".") || ((TextBox)sender).Text.Contains(","))
                    {
                        e.Handled = true;
                        return;
                    }
                }
                // Blocks input made only of characters other than digits, "." and ",". For
                // example, "a" is blocked and "7" passes. Text that mixes both kinds, such as
                // "7a", does not match and is let through.
                var regex = new Regex("^[^0-9.,]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbTamanhoMenor_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An empty box leaves the previous list untouched.
                if (!string.IsNullOrEmpty(tbTamanhoMenor.Text))
                {
                    PrepararListaDeArquivos();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checks prerequisites, validates the size filter, and resets the progress UI and result
        /// list. It then runs detection over ListaArquivosFiltrados in parallel on an awaited
        /// thread-pool task, so the UI stays responsive. The summary is shown here only when the
        /// run was not cancelled.
        /// </summary>
        private async void btnProcessar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both checks run before any UI changes, so returning here leaves the window as it
                // was.
                if (!App.VerificaBibliotecasParaDeteccaoDeObjetos())
                {
                    return;
                }

                if (!App.VerificaRedistributable())
                {
                    return;
                }

                WaitCursor wait = new WaitCursor();

                // With the size filter on but no size typed, processing stops before the buttons
                // are swapped.
                if (cbMenoresQue.IsChecked == true && string.IsNullOrEmpty(tbTamanhoMenor.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_tamanho_minimo_para_os_arquivos"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                TotalDeArquivos = ListaArquivosFiltrados.Count;
                ucProgressBar.SetLabel(Lang.Message("Processando_Arquivos_(p0_de_p1)", 0, TotalDeArquivos));
                ucProgressBar.Visibility = Visibility.Visible;
                ucProgressBar.progressBar.Maximum = TotalDeArquivos;
                ucProgressBar.progressBar.Progress = 0;
                btnProcessar.Visibility = Visibility.Hidden;
                btnCancelar.Visibility = Visibility.Visible;

                // A fresh list each run, so results from an earlier or cancelled run are not
                // counted again.
                ObjetosDetectados = new List<ArquivoYoloItem>();

                DeteccaoDeObjetosHelper.Initialize(".");

                CancellationToken = new CancellationTokenSource();
                CancellationToken token = CancellationToken.Token;
                token.Register(CancellationToken.Cancel);

                string[] formatosValidos = new[] { ".jpg", ".jpeg", ".bmp", ".png" };
            
                // Progress counter captured by the loop body. Each finished file bumps it after
                // its label is updated.
                int count = 1;
                await Task.Run(() =>
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                   
                    // The degree of parallelism is 1.5 times the processor count, rounded up: 8
                    // processors give 12 workers, and 1 processor gives ceil(1.5) = 2. Passing the
                    // token makes Parallel.For throw OperationCanceledException once cancel is
                    // requested, which ends the await.
                    Parallel.For(0, TotalDeArquivos, new ParallelOptions { MaxDegreeOfParallelism = Convert.ToInt32(Math.Ceiling((double)Environment.ProcessorCount  * 0.75 * 2)), CancellationToken = token }, (item, loopState) =>
                    {
                        if (CancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        DetectarObjetoNoArquivo(item, formatosValidos, loopState, count);
                        // Invoke blocks the worker thread until the UI thread has updated the
                        // label and advanced the bar, since controls can only be touched on the
                        // dispatcher thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {

                            ucProgressBar.SetLabel(Lang.Message("Processando_Arquivos_(p0_de_p1)", count, TotalDeArquivos));
                            ucProgressBar.Next();
                        });

                        count++;
                    });
                   


                }, token);

                if (!CancellationToken.IsCancellationRequested)
                {
                    MostrarResultadoDoProcessamento();
                }
            }
            catch (OperationCanceledException)
            {
                // The cancel button has already shown the result and restored the window.
            }
            catch (Exception ex)
            {
                // Puts the window back to its idle state: Processar visible, Cancelar hidden,
                // normal cursor and progress hidden.
                btnProcessar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Hidden;
                Mouse.OverrideCursor = Cursors.Arrow;
                ucProgressBar.Visibility = Visibility.Hidden;
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
        
        /// <summary>
        /// Handles one index of ListaArquivosFiltrados on a Parallel.For worker thread. A file adds
        /// nothing if its extension is not in the list, detection throws, or the result is null or
        /// empty. Only files with at least one object are stored.
        /// </summary>
        private void DetectarObjetoNoArquivo(int index, string[] formatosValidos, ParallelLoopState loopState, int contador)
        {

            if (CancellationToken.IsCancellationRequested)
            {
                // Stop tells the loop not to start further iterations once cancel is seen.
                loopState.Stop();
                return;
            }

            // The loop indexes this list by position up to the count taken at the start, so the
            // list must not be rebuilt during a run.
            FileInfo arquivo = ListaArquivosFiltrados[index];

            // The extension match ignores case: ".JPG" passes, while ".gif" and ".thumb" are
            // skipped.
            if (formatosValidos.Contains(arquivo.Extension.ToLower()))
            {

                List<YoloItem> objetos;
                // A file that fails detection is skipped without a message, so one bad image does
                // not end the whole loop.
                try
                {
                    objetos = DeteccaoDeObjetosHelper.DetectSelectedImage(arquivo.FullName);
                }
                catch (Exception)
                {
                    return;
                }
                if (objetos == null)
                {
                    return;
                }

                if (objetos.Any())
                {
                    lock (_bloqueioObjetos)
                    {
                        ObjetosDetectados.Add(new ArquivoYoloItem()
                        {
                            Arquivo = arquivo,
                            Objetos = objetos
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Cancelling the token stops the parallel loop, and the summary is shown at once with
        /// whatever ObjetosDetectados holds. Workers still in the middle of a file may add to it
        /// afterwards.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CancellationToken != null)
                {
                    CancellationToken.Cancel();
                }
                MostrarResultadoDoProcessamento();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Restores the idle UI and shows three totals. The first is every file in
        /// ListaArquivosFiltrados, even after an early cancel or a skipped format. The second is
        /// the number of files with at least one object, and the third is the sum of their objects.
        /// For example, two files with 3 and 1 objects give 2 and 4.
        /// </summary>
        private void MostrarResultadoDoProcessamento()
        {
            btnProcessar.Visibility = Visibility.Visible;
            btnCancelar.Visibility = Visibility.Hidden;
            ucProgressBar.Visibility = Visibility.Hidden;

            Mouse.OverrideCursor = Cursors.Arrow;

            string mensagem = Lang.Label("Total_de_arquivos_analisados_DP") + " " + ListaArquivosFiltrados.Count.ToString() + "\n";

            mensagem += Lang.Label("Total_de_arquivos_com_objetos_DP") + " " + ObjetosDetectados.Count.ToString() + "\n";

            mensagem += Lang.Label("Total_de_objetos_encontrados_DP") + " " + ObjetosDetectados.Sum(obj => obj.Objetos.Count).ToString();

            AlteracaoPendente = true;
            CbMessageBox.Show(mensagem, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
        }
        /// <summary>
        /// A sequential path: walks ListaArquivosFiltrados in order and runs detection through the
        /// dispatcher on the UI thread. Files with objects go into ObjetosDetectados without a
        /// lock, since only this loop adds to the list. CancellationPending is checked before each
        /// file and is set by CancelAsync in the Closing handler.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            int progressPercentage = 0;

            ObjetosDetectados = new List<ArquivoYoloItem>();

            DeteccaoDeObjetosHelper.Initialize(".");
            string[] formatosValidos = new[] { ".jpg", ".jpeg", ".bmp", ".png" };
            foreach (var arquivo in ListaArquivosFiltrados)
            {

                // Check if the user has chosen to cancel the operation,
                // and break out of the processing if they have
                if (Worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                if (formatosValidos.Contains(arquivo.Extension.ToLower()))
                {
                    List<YoloItem> objetos = new List<YoloItem>();

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The lambda replaces the outer objetos before the null check below, and
                        // Invoke returns only after detection finishes.
                        objetos = DeteccaoDeObjetosHelper.DetectSelectedImage(arquivo.FullName);

                    });

                    if (objetos == null)
                    {
                        continue;
                    }

                    if (objetos.Any())
                    {
                        ObjetosDetectados.Add(new ArquivoYoloItem()
                        {
                            Arquivo = arquivo,
                            Objetos = objetos
                        });
                    }
                }
                // This is a count of files handled, not a percentage, and it includes skipped
                // formats. ProgressChanged uses it as "p0" in the label. Each file then waits 200
                // ms.
                progressPercentage++;
                Worker.ReportProgress(progressPercentage);
                Thread.Sleep(200);
            }
        }
        
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A report of 0 is ignored, and DoWork only sends values from 1 upward.
            if (e.ProgressPercentage > 0)
            {
                ucProgressBar.SetLabel(Lang.Message("Processando_Arquivos_(p0_de_p1)", e.ProgressPercentage, TotalDeArquivos));
                ucProgressBar.Next();
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends, whether it finished, was cancelled or threw,
        /// and shows the same summary.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                MostrarResultadoDoProcessamento();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds the header with only the icon and background image visible. It then resets the
        /// progress bar and fills the file list for the devices as they were first checked.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            #region  cabecalho

            UCRibbonAreaAbas areaAbasRibbon = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource
            };


            borderTopo.Child = areaAbasRibbon;

            areaAbasRibbon.gridRibbon.Visibility = Visibility.Hidden;
            areaAbasRibbon.gridAbas.Visibility = Visibility.Hidden;
            areaAbasRibbon.gridIcone.Height = 40;
            areaAbasRibbon.ImgBackground.Width = 400;

            #endregion
            ucProgressBar.progressBar.IsIndeterminate = false;
            ucProgressBar.progressBar.Progress = 0;
            // TotalDeArquivos is still 0 here, so the label reads 0 of 0.
            ucProgressBar.SetLabel(Lang.Message("Processando_Arquivos_(p0_de_p1)", 0, TotalDeArquivos));

            PrepararListaDeArquivos();
        }

        /// <summary>
        /// Only the BackgroundWorker is asked to stop. e.Cancel is left unset, so the window still
        /// closes.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (Worker.IsBusy)
                {
                    Worker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion



    }
}
