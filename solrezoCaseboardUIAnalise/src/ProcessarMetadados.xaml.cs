/*
 * Lets the user pick devices and file types, then reads metadata from each chosen file and stores
 * it in two places: per device, keyed by full path, and in a shared index from attribute name to
 * path and value. PreencherListaDeArquivosProcessados turns the ticked devices and boxes into two
 * work lists, images and other files, and sets the total that drives the progress bar. The process
 * button runs images first and then other files, each through Parallel.For on a pool thread, and
 * pushes progress to the UI through the dispatcher. Cancelling fires a registered callback that
 * shows the summary. Images are read with MetadataExtractor and fall back to GetMetadados, which
 * picks a reader by extension; a BackgroundWorker is also wired to handlers that walk the same two
 * lists one file at a time.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using System.CodeDom;
using System.Windows.Shell;
using MetadataExtractor;
using System.Windows.Input;
using MetadataExtractor.Formats.Exif.Makernotes;
using Directory = System.IO.Directory;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ProcessarMetadados : ChromelessWindow
    {
        /// <summary>
        /// Total of both work lists, set each time PreencherListaDeArquivosProcessados runs; it
        /// becomes the progress bar maximum and the denominator in the progress label and the final
        /// message.
        /// </summary>
        private int quantidadeDeArquivosProcessando;

        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read; nothing is cached.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        /// <summary>
        /// Devices keyed by Guid. ArquivoDispositivo entries carry that Guid and the metadata
        /// readers index this dictionary with it, so every file in the work lists must come from a
        /// device placed here by the constructor.
        /// </summary>
        public Dictionary<string, Dispositivo> Dispositivos { get; set; } = new Dictionary<string, Dispositivo>();

        public ExploradorCelular ExploradorCelular { get; set; }
        private CancellationTokenSource CancellationToken { get; set; }
        /// <summary>
        /// Number of files finished in the current run. The parallel path increments it under
        /// contadorLock because several loop bodies finish at once; the worker path increments it
        /// only on its own thread.
        /// </summary>
        private int Contador { get; set; }
        private readonly object contadorLock = new object();
        /// <summary>
        /// Index from attribute name to a Hashtable that maps a file's full path to that
        /// attribute's value as text. All writes go through AdicionarMetadadoDisponivel, which
        /// locks on this dictionary because loop bodies add to it concurrently. The constructor
        /// replaces this empty dictionary with the caller's, so entries added here are visible to
        /// the caller.
        /// </summary>
        public Dictionary<string, System.Collections.Hashtable> MetadadosDisponiveis { get; set; } = new Dictionary<string, System.Collections.Hashtable>();
        public ObservableCollection<FileInfo> ListaArquivos { get; set; } = new ObservableCollection<FileInfo>();
        /// <summary>
        /// Image files to be read with MetadataExtractor, already filtered by the thumbnail and
        /// size options; each refill rebuilds this list rather than appending to it.
        /// </summary>
        public List<ArquivoDispositivo> ListaImagens { get; set; } = new List<ArquivoDispositivo>();
        /// <summary>
        /// Non-image files of the ticked types, read by GetMetadados.
        /// </summary>
        public List<ArquivoDispositivo> ListaDeArquivosProcessados { get; set; } = new List<ArquivoDispositivo>();
        private readonly BackgroundWorker worker = new BackgroundWorker();
        private readonly List<Aba> abas = new List<Aba>();
        private Shell32.Shell shell = (Shell32.Shell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000")));
        private Shell32.Folder objFolder;
        private Shell32.FolderItem folderItem;
        /// <summary>
        /// Lowercase extensions with the leading dot, compared against the lowercased extension, so
        /// ".MP4" counts as a video.
        /// </summary>
        private List<string> TiposDeVideos { get; set; } = new List<string> { ".mov", ".mp4", ".m4v", ".3g2", ".3gp"};

        public ProcessarMetadados(ExploradorCelular exploradorCelular, List<Dispositivo> listaDispositivos, Dictionary<string, Hashtable> metadadosDisponiveis)
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Processar_Metadados");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            this.Background = CorJanela;

            // A later device with the same Guid replaces an earlier one.
            foreach(Dispositivo dispositivo in listaDispositivos)
            {
                Dispositivos[dispositivo.Guid] = dispositivo;
            }
            ExploradorCelular = exploradorCelular;
            MetadadosDisponiveis = metadadosDisponiveis;

            // Hooks up the sequential BackgroundWorker path; the click handler's parallel run does
            // not use these handlers.
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The reported value is the running count of files, not a percentage. Zero is ignored,
            // so only real steps advance the bar, and the label reads, for example, 3 of 10.
            if (e.ProgressPercentage > 0)
            {
                ucProgressBar.SetLabel(Lang.Message("Processando_metadados_P0_de_P1", e.ProgressPercentage, quantidadeDeArquivosProcessando));
                ucProgressBar.Next();
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Location menus are loaded only when at least one processed file produced a "GPS
                // Latitude" attribute. Each ticked device receives the whole index, not just its
                // own files.
                if (MetadadosDisponiveis.ContainsKey("GPS Latitude"))
                {
                    foreach (Dispositivo dispositivo in spDispositivos.Children.OfType<UCCheckBoxDispositivo>().Where(uc => uc.cbDispositivo.IsChecked == true).Select(uc => uc.DispositivoCelular))
                    {
                        CarregaTreeviewAndroid.CarregaMenusDadosAnalisadosDeLocalizacaoEmArquivos(ExploradorCelular, dispositivo, MetadadosDisponiveis);
                    }
                }

                // Puts the controls back in their idle state so another run can start.
                Mouse.OverrideCursor = Cursors.Arrow;
                ucProgressBar.Visibility = Visibility.Hidden;
                ucProgressBar.progressBar.Progress = 0;
                btnCancelar.Visibility = Visibility.Hidden;
                btnProcessarMetadados.Visibility = Visibility.Visible;

                var mensagem = string.Format("{0} \n {1}", Lang.Message("Metadados_processados_com_sucesso"), Lang.Message("Total_de_arquivos_processados_p0_de_p1", Contador, quantidadeDeArquivosProcessando));
                ExploradorCelular.AlteracaoPendente = true;
                CbMessageBox.Show(mensagem, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            catch (Exception)
            {
                // A failure while finishing only restores the cursor; no message is shown.
                Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Arrow);
            }
        }

        /// <summary>
        /// Sempre será chamado em uma thread secundaria, definida no BackgroundWorker
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs doWorkEventArqs)
        {
            try
            {
                // Both loops check for cancellation before each file, so a cancel takes effect
                // between files and leaves Contador at the number already read.
                Contador = 0;

                foreach (var arquivo in ListaImagens)
                {
                    if (worker.CancellationPending)
                    {
                        doWorkEventArqs.Cancel = true;
                        return;
                    }

                    GetMetadadosImagem(arquivo);
                    Contador++;
                    worker.ReportProgress(Contador);
                }

                // Non-image files run after all images and continue the same count, so progress
                // keeps rising towards the combined total.
                foreach (var arquivo in ListaDeArquivosProcessados)
                {
                    if (worker.CancellationPending)
                    {
                        doWorkEventArqs.Cancel = true;
                        return;
                    }

                    GetMetadados(arquivo);
                    Contador++;
                    worker.ReportProgress(Contador);
                }

            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(() => Mouse.OverrideCursor = Cursors.Arrow);
            }
        }
        
        // Chamado apenas quando é feito o processamento paralelo através das Tasks
        private void ProcessarMetadadosDeArquivos(int index, ParallelLoopState loopState)
        {
            // Stopping the loop state keeps Parallel.For from starting further indices; bodies
            // that are already running still finish.
            if (CancellationToken.IsCancellationRequested)
            {
                loopState.Stop();
                return;
            }

            // Parallel.For supplies indices from zero to this list's count minus one.
            var arquivo = ListaDeArquivosProcessados[index];
            GetMetadados(arquivo);
        }
        // Chamado apenas quando é feito o processamento paralelo através das Tasks
        private void ProcessarMetadadosDeImagens(int index, ParallelLoopState loopState)
        {
            if (CancellationToken.IsCancellationRequested)
            {
                loopState.Stop();
                return;
            }

            var arquivo = ListaImagens[index];
            GetMetadadosImagem(arquivo);

        }

        // Chamado apenas quando é feito o processamento paralelo através das Tasks
        private void MostrarResultadoDeProcessamento()
        {
            // Runs on the UI thread either after a full run or from the token registration when
            // the cancel button fires it, so the controls it touches are always used from the UI
            // thread.
            if (MetadadosDisponiveis.ContainsKey("GPS Latitude"))
            {
                foreach (Dispositivo dispositivo in spDispositivos.Children.OfType<UCCheckBoxDispositivo>().Where(uc => uc.cbDispositivo.IsChecked == true).Select(uc => uc.DispositivoCelular))
                {
                    CarregaTreeviewAndroid.CarregaMenusDadosAnalisadosDeLocalizacaoEmArquivos(ExploradorCelular, dispositivo, MetadadosDisponiveis);
                }
            }

            Mouse.OverrideCursor = Cursors.Arrow;
            ucProgressBar.Visibility = Visibility.Hidden;
            ucProgressBar.progressBar.Progress = 0;
            btnCancelar.Visibility = Visibility.Hidden;
            btnProcessarMetadados.Visibility = Visibility.Visible;

            // The message shows Contador against the total, so a run cancelled after four of ten
            // files reads 4 of 10.
            var mensagem = string.Format("{0} \n {1}", Lang.Message("Metadados_processados_com_sucesso"), Lang.Message("Total_de_arquivos_processados_p0_de_p1", Contador, quantidadeDeArquivosProcessando));
            // Marks the explorer as having unsaved changes.
            ExploradorCelular.AlteracaoPendente = true;
            CbMessageBox.Show(mensagem, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
        }

        /// Usado para pegar os metadados de arquivos que não representam imagens em todos os dispositivos
        public void GetMetadados(ArquivoDispositivo arquivoDispositivo)
        {
            // Collects the attributes of this one file; the object is then stored for its device
            // under the file's full path.
            JObject jAtributos = new JObject();

            // The reader is chosen by lowercased extension: videos go to MetadataExtractor,
            // ".opus" goes to ForenseHelper, and anything else goes to the Windows shell property
            // system.
            if (TiposDeVideos.Contains(arquivoDispositivo.Arquivo.Extension.ToLower()))
            {
                GetMetadadosVideos(arquivoDispositivo.Arquivo, jAtributos);
            }
            else if (arquivoDispositivo.Arquivo.Extension.ToLower() == ".opus")
            {
                // The helper's object replaces the empty one, and each of its top-level keys is
                // added to the shared index with its value as text.
                jAtributos = ForenseHelper.GetMetadados(arquivoDispositivo.Arquivo);
                foreach (var atributos in jAtributos)
                {
                    AdicionarMetadadoDisponivel(atributos.Key, arquivoDispositivo.Arquivo, atributos.Value.ToString());
                }
            }
            else
            {
                // Reads the shell's default property set for the path. A property is kept only if
                // it has a display name and a non-null value, and the display name becomes the
                // attribute key.
                var shellObject = Microsoft.WindowsAPICodePack.Shell.ShellObject.FromParsingName(arquivoDispositivo.Arquivo.FullName);

                foreach (var prop in shellObject.Properties.DefaultPropertyCollection.Where(prop => prop.Description.DisplayName != null))
                {
                    if (prop.ValueAsObject != null)
                    {
                        jAtributos[prop.Description.DisplayName] = prop.ValueAsObject.ToString();
                        AdicionarMetadadoDisponivel(prop.Description.DisplayName, arquivoDispositivo.Arquivo, prop.ValueAsObject.ToString());
                    }
                }
            }


            // The first stored result for a path is kept. A later call for the same file still
            // adds to the shared index but leaves this entry unchanged.
            if(!Dispositivos[arquivoDispositivo.Dispositivo].HashTableMetadados.ContainsKey(arquivoDispositivo.Arquivo.FullName))
            {
                Dispositivos[arquivoDispositivo.Dispositivo].HashTableMetadados[arquivoDispositivo.Arquivo.FullName] = jAtributos;
            }
        }

        public void GetMetadadosImagem(ArquivoDispositivo arquivo)
        {
            try
            {
                JObject jAtributos = new JObject();
                // ReadMetadata throws for files it cannot parse; the catch below then retries the
                // file through GetMetadados.
                var metadata = ImageMetadataReader.ReadMetadata(arquivo.Arquivo.FullName);
                foreach (var directory in metadata)
                {
                    // Walks at most 32767 tags per directory, so a directory with 40000 tags
                    // yields only its first 32767.
                    var qtParaPercorrer = directory.TagCount > 32767  ? 32767 : directory.TagCount;
                 
                    for (int i = 0; i < qtParaPercorrer; i++)
                    {
                        var tag = directory.Tags[i];
                        // A null tag ends the walk of the whole directory, not just that tag.
                        if (tag == null) break;

                        // Tags with the same name in different directories overwrite one another,
                        // so the directory read last wins, both here and in the shared index.
                        jAtributos[tag.Name] = tag.Description;
                        // This lock is on the same object that AdicionarMetadadoDisponivel locks.
                        // Monitor locks are re-entrant, so the nested lock on the same thread does
                        // not block.
                        lock (MetadadosDisponiveis)
                        {
                            AdicionarMetadadoDisponivel(tag.Name, arquivo.Arquivo, tag.Description);
                        }
                    }
                }

                if (!Dispositivos[arquivo.Dispositivo].HashTableMetadados.ContainsKey(arquivo.Arquivo.FullName))
                {
                    Dispositivos[arquivo.Dispositivo].HashTableMetadados[arquivo.Arquivo.FullName] = jAtributos;
                }
            }
            catch (Exception)
            {
                // Any failure, including one while storing, sends the file down the non-image
                // path, so an unreadable image still gets its shell properties.
                GetMetadados(arquivo);
            }
        }

        /// <summary>
        /// Adds one value to the name-to-path index and creates the Hashtable when an attribute
        /// name is new. A second value for the same name and path replaces the first; for example,
        /// two "Model" tags in one image leave only the one read last.
        /// </summary>
        private void AdicionarMetadadoDisponivel(string nomeAtributo, FileInfo imagem, string valorAtributo)
        {
            lock (MetadadosDisponiveis)
            {
                Hashtable listaMetadados = MetadadosDisponiveis.ContainsKey(nomeAtributo) ? MetadadosDisponiveis[nomeAtributo] : new Hashtable();
                listaMetadados[imagem.FullName] = valorAtributo;

                MetadadosDisponiveis[nomeAtributo] = listaMetadados;
            }
        }

        public void GetMetadadosVideos(FileInfo arquivo, JObject jAtributos)
        {
            // Read failures are not caught here and propagate through GetMetadados to its caller.
            var metadata = ImageMetadataReader.ReadMetadata(arquivo.FullName);
            foreach (var directory in metadata)
            {
                foreach (var tag in directory.Tags)
                {
                    if (tag != null)
                    {
                        jAtributos[tag.Name] = tag.Description;
                        AdicionarMetadadoDisponivel(tag.Name, arquivo, tag.Description);
                    }
                }
            }
        }

        /// <summary>
        /// Each device gets a checkbox control wired to checkBox_Checked, so toggling it refills
        /// the work lists.
        /// </summary>
        private void CarregarListaDispositivos(List<Dispositivo> dispositivos)
        {
            foreach (var dispositivo in dispositivos)
            {
                spDispositivos.Children.Add(new UCCheckBoxDispositivo(dispositivo, checkBox_Checked));
            }
        }

        private void PreencherListaDeArquivosProcessados()
        {
            // Evita NullReferenceException na primeira chamada do Checked que acontece logo na inicialização do componente
            if (ckVideos == null || ckAudios == null || ckDocumentos == null || ckBancosDeDados == null || ckConfiguracoes == null || ckTextos == null || ckImagens == null 
                || ckIgnorarThumb == null || ckIgnorarComecaComThumb == null || ckArquivosMaiorQue == null || txtTamanho == null || ListaImagens == null || txtQuantidadeArquivos == null)
            {
                return;
            }

            // Both lists are created fresh on every call, so toggling options never duplicates
            // entries.
            ListaDeArquivosProcessados = new List<ArquivoDispositivo>();
            ListaImagens = new List<ArquivoDispositivo>();
            
            // Only devices whose checkbox is ticked contribute files; with none ticked, both lists
            // end up empty and the total is zero.
            List<Dispositivo> dispositivos = spDispositivos.Children.OfType<UCCheckBoxDispositivo>().Where(x => x.cbDispositivo.IsChecked == true).Select(x => x.DispositivoCelular).ToList();

            foreach (var dispositivo in dispositivos)
            {
                // Each ticked type adds that device's files of the type to the non-image list.
                if (ckVideos.IsChecked == true)
                {
                    ListaDeArquivosProcessados.AddRange(GerarLista(dispositivo.Guid, ExploradorCelularesHelper.GetListaArquivosVideo(dispositivo.ListaArquivos).ToList()));
                }
                if (ckAudios.IsChecked == true)
                {
                    ListaDeArquivosProcessados.AddRange(GerarLista(dispositivo.Guid, ExploradorCelularesHelper.GetListaArquivosAudio(dispositivo.ListaArquivos).ToList()));
                }
                if (ckDocumentos.IsChecked == true)
                {
                    ListaDeArquivosProcessados.AddRange(GerarLista(dispositivo.Guid, ExploradorCelularesHelper.GetListaArquivosDocumentos(dispositivo.ListaArquivos).ToList()));
                }
                if (ckBancosDeDados.IsChecked == true)
                {
                    ListaDeArquivosProcessados.AddRange(GerarLista(dispositivo.Guid, ExploradorCelularesHelper.GetListaArquivosBancosDeDados(dispositivo.ListaArquivos).ToList()));
                }
                if (ckConfiguracoes.IsChecked == true)
                {
                    ListaDeArquivosProcessados.AddRange(GerarLista(dispositivo.Guid, ExploradorCelularesHelper.GetListaArquivoConfiguracoes(dispositivo.ListaArquivos).ToList()));
                }
                if (ckTextos.IsChecked == true)
                {
                    ListaDeArquivosProcessados.AddRange(GerarLista(dispositivo.Guid, ExploradorCelularesHelper.GetListaArquivosTextos(dispositivo.ListaArquivos).ToList()));
                }
            }

            // The thumbnail and size filters apply only to images.
            if (ckImagens.IsChecked == true)
            {
                foreach (var dispositivo in dispositivos)
                {
                    var images = GerarLista(dispositivo.Guid, ExploradorCelularesHelper.GetListaArquivosImagem(dispositivo.ListaArquivos).ToList());                    if (ckIgnorarThumb.IsChecked == true)
                    {
                        // Drops files whose extension is exactly ".thumb", in any letter case.
                        images = images.Where(x => x.Arquivo.Extension.ToLower() != ".thumb").ToList();
                    }
                    if (ckIgnorarComecaComThumb.IsChecked == true)
                    {
                        // Drops any image whose name contains "thumb" anywhere, not only at the
                        // start, in any letter case.
                        images = images.Where(x => x.Arquivo.Name.ToLower().Contains("thumb") == false).ToList();
                    }
                    if (ckArquivosMaiorQue.IsChecked == true && !string.IsNullOrEmpty(txtTamanho.Text))
                    {
                        // The box accepts a comma or a dot as the decimal separator, and the value
                        // is in megabytes: "1,5" becomes 1.5 × 1024 × 1024 = 1572864 bytes, and
                        // only larger files are kept. Text that does not parse, such as a lone
                        // ".", throws, and the calling handler shows the message.
                        var tamanhoEmByteMinimo = Convert.ToDouble(txtTamanho.Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) * 1024 * 1024;
                        images = images.Where(x => x.Arquivo.Length > tamanhoEmByteMinimo).ToList();
                    }

                    ListaImagens.AddRange(images);
                }
            }

            // The next run uses this total as the progress maximum.
            quantidadeDeArquivosProcessando = ListaDeArquivosProcessados.Count() + ListaImagens.Count();

            txtQuantidadeArquivos.Text = quantidadeDeArquivosProcessando.ToString();
        }

        /// <summary>
        /// Pairs each file with the owning device's Guid so the readers can find the device to
        /// store results under.
        /// </summary>
        private List<ArquivoDispositivo> GerarLista(string dispositivo, List<FileInfo> fileInfos)
        {
            var lista = new List<ArquivoDispositivo>();

            foreach (var file in fileInfos)
            {
                lista.Add(new ArquivoDispositivo(dispositivo, file));
            }

            return lista;
        }

        #region Eventos

        private async void btnProcessarMetadados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Requires at least one ticked checkbox directly inside stkCampos.
                if (stkCampos.Children.OfType<CheckBox>().Any(ck =>ck.IsChecked == true) == false)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_um_tipo_de_arquivo_para_continuar"), MessageBoxImagem.Aviso);
                    return;
                }
                if(ckArquivosMaiorQue.IsChecked == true && string.IsNullOrEmpty(txtTamanho.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_o_tamanho_minimo_dos_arquivos_a_serem_processados_para_continuar"), MessageBoxImagem.Aviso);
                    return;
                }
                // Asks for confirmation when any device given to the window, ticked or not,
                // already holds stored metadata.
                if (Dispositivos.Values.Any(x => x.HashTableMetadados.Count != 0))
                {
                    if (MessageBoxResult.No == CbMessageBox.Show(Lang.Message("Os_dispositivos_selecionados_ja_possuem_metadados_processados_e_estes_serao_processados_novamente_Deseja_proseguir"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                    {
                        return;
                    }
                }

                // The arrow cursor is restored later by MostrarResultadoDeProcessamento or by the
                // error handler below.
                new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                Contador = 0;
         
                ucProgressBar.progressBar.Maximum = quantidadeDeArquivosProcessando;
                ucProgressBar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Visible;
                btnProcessarMetadados.Visibility = Visibility.Hidden;

                // A new source is created for each run, and the cancel button cancels it.
                CancellationToken = new CancellationTokenSource();
                var token = CancellationToken.Token;
                // The callback runs synchronously on the thread that calls Cancel, which is the UI
                // thread in btnCancelar_Click. The summary therefore appears at once, while loop
                // bodies that are already running finish.
                token.Register(MostrarResultadoDeProcessamento);

                await Task.Run(() => {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // The worker count is the processor count × 0.75 × 2, rounded up: 8 processors
                    // give 12 and 1 processor gives 2. Because the token is in the options, a
                    // cancel makes Parallel.For throw OperationCanceledException, which is caught
                    // below.
                    Parallel.For(0, ListaImagens.Count, new ParallelOptions { MaxDegreeOfParallelism = Convert.ToInt32(Math.Ceiling(Environment.ProcessorCount * 0.75 * 2.0)), CancellationToken = token }, (item, loopState) =>
                    {
                        if (CancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        ProcessarMetadadosDeImagens(item, loopState);

                        // Invoke blocks until the UI thread applies the update, so each finished
                        // file advances the bar by exactly one.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ucProgressBar.SetLabel(Lang.Message("Processando_metadados_P0_de_P1", Contador.ToString(), quantidadeDeArquivosProcessando));
                            ucProgressBar.progressBar.Progress += 1;
                        });
                        // Locked because several bodies finish at once and ++ on a shared int is a
                        // separate read and write.
                        lock (contadorLock)
                        {
                            Contador++;
                        }
                    });
                }, token);

                // Non-image files start only after every image has been processed, and never if a
                // cancel arrived during the image phase.
                await Task.Run(() => {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    Parallel.For(0, ListaDeArquivosProcessados.Count, new ParallelOptions { MaxDegreeOfParallelism = Convert.ToInt32(Math.Ceiling(Environment.ProcessorCount * 0.75 * 2.0)), CancellationToken = token }, (item, loopState) =>
                    {
                        if (CancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        ProcessarMetadadosDeArquivos(item, loopState);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ucProgressBar.SetLabel(Lang.Message("Processando_metadados_P0_de_P1", Contador.ToString(), quantidadeDeArquivosProcessando));
                            ucProgressBar.progressBar.Progress += 1;
                        });
                        lock (contadorLock)
                        {
                            Contador++;
                        }
                    });
                }, token);

                // After a cancel, the registered callback has already shown the summary, so it is
                // shown here only for a run that finished.
                if (!CancellationToken.IsCancellationRequested)
                {
                    MostrarResultadoDeProcessamento();
                }

            }
            catch (OperationCanceledException)
            {
                // The summary for a cancelled run is shown by the registered callback.
            }
            catch (Exception ex)
            {
                // Any other failure, including the AggregateException that Parallel.For raises
                // when a body throws, restores the idle controls and shows the message.
                Mouse.OverrideCursor = Cursors.Arrow;
                ucProgressBar.Visibility = Visibility.Hidden;
                btnCancelar.Visibility = Visibility.Hidden;
                btnProcessarMetadados.Visibility = Visibility.Visible;
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancelling runs the registered summary callback before the buttons below are
                // set. The button is visible only during a run, after the click handler has
                // created the source.
                CancellationToken.Cancel();
                btnCancelar.Visibility = Visibility.Hidden;
                btnProcessarMetadados.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ckImagens_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checked events can fire while the XAML is still loading. Before the window is
                // loaded the change is ignored, and the Loaded handler fills the lists instead.
                if (this.IsLoaded)
                {
                    CheckBox cb = sender as CheckBox;
                    // The thumbnail and size options affect only images, so they are disabled
                    // along with the image box; their values are kept.
                    if (cb.IsChecked == false)
                    {
                        ckIgnorarThumb.IsEnabled = false;
                        ckIgnorarComecaComThumb.IsEnabled = false;
                        ckArquivosMaiorQue.IsEnabled = false;
                        txtTamanho.IsEnabled = false;
                    }
                    else if (cb.IsChecked == true)
                    {
                        ckIgnorarThumb.IsEnabled = true;
                        ckIgnorarComecaComThumb.IsEnabled = true;
                        ckArquivosMaiorQue.IsEnabled = true;
                        txtTamanho.IsEnabled = true;
                    }

                    // Refills in both cases, so unticking images empties the image list.
                    PreencherListaDeArquivosProcessados();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        // The thumbnail and size filters, the video/audio boxes and each device box refill the list of files to
        // process once the window is loaded, as ckImagens_Checked does.
        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
                PreencherListaDeArquivosProcessados();
        }

        private void ckArquivosMaiorQue_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only enables or disables the size box; nothing here refills the work lists.
                if (ckArquivosMaiorQue.IsChecked == true)
                {
                    txtTamanho.IsEnabled = true;
                }
                else if (ckArquivosMaiorQue.IsChecked == false)
                {
                    txtTamanho.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        //Chamado quando alterar o valor da textbox Tamanho
        private void tbTamanhoMenor_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clearing the box leaves the lists as they were; the next refill then skips the
                // size filter because the text is empty.
                if (!string.IsNullOrEmpty(txtTamanho.Text))
                {
                    PreencherListaDeArquivosProcessados();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Keeps spaces out of the size box.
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

        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            try
            {
                
                // Allows only one decimal separator in total: typing "," into "1.5" is refused,
                // and so is a second ".".
                if(e.Text == "." || e.Text == ",")
                {
                    if(((TextBox)sender).Text.Contains(".") || ((TextBox)sender).Text.Contains(","))
                    {
                        e.Handled = true;
                        return;
                    }
                }

                // Refuses any input that contains a character other than a digit, dot or comma:
                // typing "a" is refused and "7" is accepted.
                var regex = new System.Text.RegularExpressions.Regex("[^0-9.,]+"); //regex that matches disallowed text
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds the header with an empty tab list and hides its ribbon and tab areas, so
                // only the icon and background show.
                UCRibbonAreaAbas ucTopo = new UCRibbonAreaAbas(abas);
                ucTopo.CorJanela = CorJanela;
                ucTopo.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                ucTopo.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;
                ucTopo.gridRibbon.Visibility = Visibility.Hidden;
                ucTopo.gridAbas.Visibility = Visibility.Hidden;
                ucTopo.gridIcone.Height = 40;
                ucTopo.ImgBackground.Width = 400;
                borderTopo.Child = ucTopo;

                ucProgressBar.progressBar.IsIndeterminate = false;
                ucProgressBar.progressBar.Progress = 0;
                // The total is still zero at this point, because the lists are filled only by the
                // call below.
                ucProgressBar.SetLabel(Lang.Message("Processando_metadados_P0_de_P1", 0, quantidadeDeArquivosProcessando));

                // The device checkboxes must exist before the refill, which reads which of them
                // are ticked.
                CarregarListaDispositivos(Dispositivos.Values.ToList());
                PreencherListaDeArquivosProcessados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Only the BackgroundWorker is asked to stop on close. CancelAsync sets its
                // CancellationPending flag, which the worker loop checks before each file.
                if (worker.IsBusy)
                {
                    worker.CancelAsync();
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
