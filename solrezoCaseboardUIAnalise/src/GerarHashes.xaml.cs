/*
 * A window that lets the user tick devices and file categories, filters those devices' files, then
 * computes an MD5 hash of each file on a background worker and groups files with equal hashes per
 * device. The constructor adds one checkbox control per device, and each checkbox, category box or
 * size change calls PrepararListaDeArquivos, which rebuilds ListaArquivosFiltrados and
 * TotalDeArquivos. btnProcessar starts Worker, whose DoWork resets and fills each device's
 * ListaHashes and reports a running file count. The completion handler restores the buttons and
 * shows totals. The filtered list and the counters are written on the UI thread and read by the
 * worker, so the list must be built before processing starts.
 */
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using System.Collections.ObjectModel;
using System.Windows.Media;
using static _solrezo.UTILS.HashHelper;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para GerarHashes.xaml
    /// </summary>
    public partial class GerarHashes : ChromelessWindow
    {
        /// <summary>
        /// Size of the filtered list after the last rebuild; it is the progress bar maximum and the
        /// second number in the progress and summary labels.
        /// </summary>
        private int TotalDeArquivos;
        /// <summary>
        /// Files hashed in the current run; the worker resets and increments it, and the completion
        /// message reads it.
        /// </summary>
        private int Contador;
        public ObservableCollection<FileInfo> ListaArquivos { get; set; }
        public List<FileInfo> ListaArquivosFiltrados { get; private set; }
        private List<HashComparacao> ListaHashes { get; set; } = new List<HashComparacao>();
        /// <summary>
        /// DoWork runs off the UI thread; ProgressChanged and RunWorkerCompleted come back on the
        /// thread that started the worker, so they may touch controls.
        /// </summary>
        private readonly BackgroundWorker Worker = new BackgroundWorker();
        public List<Dispositivo> Dispositivos { get; set; }
        private Dictionary<TiposArquivosExploradorCelulares, List<FileInfo>> DicionarioArquivos = new Dictionary<TiposArquivosExploradorCelulares, List<FileInfo>>();

        /// <summary>
        /// Obtêm ou define algum valor que indica se existem alterações pendentes na aplicação.
        /// </summary>
        public bool AlteracoesPendentes { get; set; }

        /// <summary>
        /// Obtêm a janela no modo escuro.
        /// </summary>
        public Brush _corJanelaEscura
        {
            // Recomputed from CorJanela on every read, so it follows later changes to CorJanela.
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }

        /// <summary>
        /// Obtém ou define o título da janela.
        /// </summary>
        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>
        /// Obtêm ou define o nome do ícone a ser apresentado na janela.
        /// </summary>
        public string IconeJanela { get; set; }

        /// <summary>
        /// Obtêm ou define o nome da imagem de topo a ser apresentada na janela.
        /// </summary>
        public string Topo { get; set; }

        /// <summary>
        /// Obtêm ou define a cor da janela.
        /// </summary>
        public Brush CorJanela { get; set; }        

        /// <summary>
        /// Handed to the header ribbon in ChromelessWindow_Loaded, whose tab area is then hidden.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        public GerarHashes(List<Dispositivo> listaDispositivos)
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Gerar_Hashes");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            // The as cast yields null if the resource is missing or is not a SolidColorBrush, and
            // the background would then be null too.
            CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            this.Background = CorJanela;
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted+= Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            // Both flags are required: without them ReportProgress and CancelAsync throw
            // InvalidOperationException.
            Worker.WorkerReportsProgress = true;
            Worker.WorkerSupportsCancellation = true;
            Dispositivos = listaDispositivos;
            CarregarListaDispositivos(Dispositivos);
        }

        private void CarregarListaDispositivos(List<Dispositivo> dispositivos)
        {
            foreach (var dispositivo in dispositivos)
            {
                // Passing Checkbox_Checked means that toggling a device also refilters the list.
                spEvidencias.Children.Add(new UCCheckBoxDispositivo(dispositivo, Checkbox_Checked));
            }
        }

        private void PrepararListaDeArquivos()
        {
            // Checked and TextChanged handlers can fire while InitializeComponent is still
            // assigning named controls, so the rebuild waits until all of them exist.
            if (spEvidencias ==null || ckIgnorarFormatoThumbs == null || ckIgnorarContemThumbs ==null || ckMenoresQue == null ||
                ckImagensX ==null || ckVideos == null || ckAudios == null || ckDocumentos == null || ckTextos == null || ckBancosDeDados == null
                || ckConfiguracoes == null || txtQuantidadeArquivos == null)
                return;
            ListaArquivosFiltrados = new List<FileInfo>();
            
            // Only ticked devices contribute, and each ticked category appends its files. Nothing
            // is deduplicated here, so overlapping helper categories would add a file twice.
            foreach (var item in spEvidencias.Children.OfType<UCCheckBoxDispositivo>().Where(x => x.cbDispositivo.IsChecked == true))
            {
                if (ckImagensX.IsChecked == true)
                {
                    ListaArquivosFiltrados.AddRange(ExploradorCelularesHelper.GetListaArquivosImagem(item.DispositivoCelular.ListaArquivos).ToList());
                }
                if (ckVideos.IsChecked == true)
                {
                    ListaArquivosFiltrados.AddRange(ExploradorCelularesHelper.GetListaArquivosVideo(item.DispositivoCelular.ListaArquivos).ToList());
                }
                if (ckAudios.IsChecked == true)
                {
                    ListaArquivosFiltrados.AddRange(ExploradorCelularesHelper.GetListaArquivosAudio(item.DispositivoCelular.ListaArquivos).ToList());
                }
                if (ckDocumentos.IsChecked == true)
                {
                    ListaArquivosFiltrados.AddRange(ExploradorCelularesHelper.GetListaArquivosDocumentos(item.DispositivoCelular.ListaArquivos).ToList());
                }
                if (ckTextos.IsChecked == true)
                {
                    ListaArquivosFiltrados.AddRange(ExploradorCelularesHelper.GetListaArquivosTextos(item.DispositivoCelular.ListaArquivos).ToList());
                }
                if (ckBancosDeDados.IsChecked == true)
                {
                    ListaArquivosFiltrados.AddRange(ExploradorCelularesHelper.GetListaArquivosBancosDeDados(item.DispositivoCelular.ListaArquivos).ToList());
                }
                if (ckConfiguracoes.IsChecked == true)
                {
                    ListaArquivosFiltrados.AddRange(ExploradorCelularesHelper.GetListaArquivoConfiguracoes(item.DispositivoCelular.ListaArquivos).ToList());
                }
                
            }
            if (ckIgnorarFormatoThumbs.IsChecked == true)
            {
                // Compares the lowercased extension exactly, so "a.THUMB" is dropped but
                // "a.thumbnail" is kept.
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Extension.ToLower() != ".thumb").ToList();
            }
            if (ckIgnorarContemThumbs.IsChecked == true)
            {
                // The extension is stripped before the test, so "IMG_thumb.jpg" becomes
                // "img_thumb" and is dropped. Replace removes every occurrence of the extension
                // text, not only the suffix.
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => !(lis.Name.Replace(lis.Extension, "").ToLower().Contains("thumb"))).ToList();
            }
            if(ckMenoresQue.IsChecked == true && !string.IsNullOrEmpty(tbTamanhoMenor.Text))
            {
                // Megabytes to bytes, with a comma accepted as the decimal mark: "1,5" becomes 1.5
                // × 1048576 = 1572864. Text such as "." throws FormatException to the caller.
                var tamanhoMinimo = Convert.ToDouble(tbTamanhoMenor.Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) * 1024 * 1024;
                // Keeps only files strictly larger than the threshold, so a file of exactly
                // 1572864 bytes is removed.
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Length > tamanhoMinimo).ToList();
            }

            // The worker later hashes only files under some device's CaminhoBase, so Contador can
            // end below this total.
            TotalDeArquivos = ListaArquivosFiltrados.Count;

            txtQuantidadeArquivos.Text = TotalDeArquivos.ToString();
            
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(abas) { CorJanela = CorJanela, ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource, ImagemBackground = Application.Current.Resources[Topo] as ImageSource };
            // Hiding the ribbon and tab grids leaves only the icon and background image as a slim
            // header.
            ribbon.gridRibbon.Visibility = Visibility.Collapsed;
            ribbon.gridAbas.Visibility = Visibility.Collapsed;
            ribbon.gridIcone.Height = 40;
            ribbon.ImgBackground.Width = 400;
            borderTopo.Child = ribbon;

            ucProgressBar.progressBar.IsIndeterminate = false;
            ucProgressBar.progressBar.Progress = 0;
            // The label is set before PrepararListaDeArquivos runs, so it shows the count held so
            // far, which is 0 on the first load.
            ucProgressBar.SetLabel(Lang.Message("Processando_Hashes_(p0_de_p1)", 0, TotalDeArquivos));
            PrepararListaDeArquivos();
        }

        #region Progress Bar

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the file count, not a percent. For example, the 37th file
            // shows "37 de TotalDeArquivos" and advances the bar by one step of its
            // TotalDeArquivos maximum.
            if (e.ProgressPercentage > 0)
            {
                ucProgressBar.SetLabel(Lang.Message("Processando_Hashes_(p0_de_p1)", e.ProgressPercentage, TotalDeArquivos));
                ucProgressBar.Next();
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after an error, a cancellation or a finished run alike, so the buttons and
            // cursor are always restored here.
            ucProgressBar.Visibility = Visibility.Collapsed;
            Mouse.OverrideCursor = Cursors.Arrow;
            btnProcessar.Visibility = Visibility.Visible;
            btnCancelar.Visibility = Visibility.Collapsed;
            if (e.Error != null)
            {
                CbMessageBox.Show(e.Error.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                return;
            }
            // A cancelled run also reaches this message, with Contador showing how many files were
            // hashed. The hash total counts distinct hash groups over all devices, not files.
            CbMessageBox.Show($"{Lang.Label("Hashes_processadas_com_sucesso")} \n{Lang.Message("Total_de_arquivos_processados_p0_de_p1", Contador , TotalDeArquivos)} \n{Lang.Message("Total_de_Hashes_encontradas_p0",Dispositivos.Sum(x=>x.ListaHashes.Count()))}", Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Each device's list is replaced before hashing, so rerunning does not add to the
            // groups from an earlier run.
            Contador = 0;
            AlteracoesPendentes = true;
            foreach(var item in Dispositivos)
                item.ListaHashes = new List<HashComparacao>();
            foreach (var dispositivo in Dispositivos)
            {
                // A file belongs to a device when its directory path starts with that device's
                // CaminhoBase. If one base path is a prefix of another, the file is hashed for
                // both devices and counted twice.
                foreach (var item in ListaArquivosFiltrados.Where(arq => arq.Directory.ToString().StartsWith(dispositivo.CaminhoBase)).ToList())
                {
                    // Cancellation is seen only between files, so a file already being hashed
                    // finishes first.
                    if (Worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }

                    var hash = HashHelper.GetHashArquivo(AlgoritmosHash.MD5, item.FullName);
                    // The search through existing groups is linear. A second file with a hash
                    // already seen joins that group's Arquivos instead of creating a new entry.
                    if (dispositivo.ListaHashes.Any(x => x.Hash == hash))
                    {
                        dispositivo.ListaHashes.First(x => x.Hash == hash).Arquivos.Add(item);
                    }
                    else
                    {
                        // The group's Tipo is taken from the first file that produced the hash.
                        dispositivo.ListaHashes.Add(new HashComparacao() { Hash = hash,Arquivos=new List<FileInfo>() { item },Tipo=ExploradorCelularesHelper.GetTipoArquivo(item) });
                    }
                    Contador++;
                    // The count goes into the percentage argument, which matches the bar maximum
                    // of TotalDeArquivos set in btnProcessar_Click.
                    Worker.ReportProgress(Contador);
                }
            }
        }

        #endregion

        #region Controles

        // Every category and device checkbox rebuilds the filtered list and its count.
        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            PrepararListaDeArquivos();
        }

        private void ckMenoresQue_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The size box can be edited only while the box is ticked; this handler does not
                // refilter by itself.
                tbTamanhoMenor.IsReadOnly = !(((CheckBox)sender).IsChecked==true);
            }
            catch (Exception)
            {

            }
        }
        #endregion

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Only raises CancellationPending. DoWork stops before its next file, and the
            // completion handler then swaps the buttons back.
            Worker.CancelAsync();
        }

        private void btnProcessar_Click(object sender, RoutedEventArgs e)
        {
            ucProgressBar.Visibility = Visibility.Visible;
            ucProgressBar.progressBar.Progress = 0;
            try
            {
                var c = new WaitCursor(Entities.TipoCursor.PesquisaExploradorCelular);
                // Uses the count from the last rebuild, which must match ListaArquivosFiltrados as
                // the worker reads it.
                ucProgressBar.progressBar.Maximum = TotalDeArquivos;
                // Hiding Processar while a run is active keeps RunWorkerAsync from being called on
                // a busy worker, which would throw.
                btnProcessar.Visibility = Visibility.Collapsed;
                btnCancelar.Visibility = Visibility.Visible;
                Worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // The catch only covers failures in starting the run; errors inside DoWork arrive
                // later through e.Error.
                Mouse.OverrideCursor = Cursors.Arrow;
                ucProgressBar.Visibility = Visibility.Collapsed;
                btnProcessar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Collapsed;
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
            
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Space is rejected at the key level because WPF text boxes do not pass a typed
                // space through PreviewTextInput.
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
                if (e.Text == "." || e.Text == ",")
                {
                    // Allows at most one decimal separator of either kind, so "1,5" cannot become
                    // "1,5.2".
                    if (((TextBox)sender).Text.Contains(".") || ((TextBox)sender).Text.Contains(","))
                    {
                        e.Handled = true;
                        return;
                    }
                }
                var regex = new Regex("^[^0-9.,]+$");
                // Rejects input made entirely of other characters: "a" is blocked and "5" passes,
                // but a mixed composition such as "5a" is not matched and passes.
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
                // Clearing the box does not refilter, so the previous filtered list and count
                // remain until another change. Parse errors from the rebuild are caught below and
                // shown.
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
    }
}
