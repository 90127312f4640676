/*
 * A window that finds files sharing the same hash across the collections given to its constructor.
 * The constructor builds a tree of each collection and its evidences and records every collection
 * in ColecoesMarcadas. Clicking the process button copies the category checkboxes into the
 * Processar* flags and starts a BackgroundWorker. DoWork groups the files of the chosen categories
 * by Hash into ArquivosComMesmoHash and drops hashes held by a single file. RunWorkerCompleted
 * runs on the UI thread, reports how many hashes were shared, sets DialogResult and closes the
 * window, unless JanelaFechando was set by the Closing handler.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using System;
using System.Windows.Input;
using System.IO;
using _solrezo.Caseboard.Entities;
using System.Windows.Threading;
using System.ComponentModel;
using _solrezo.UTILS;
using _solrezo.Caseboard.DAL;
using System.Collections.ObjectModel;
using Syncfusion.Windows.Shared;
using Syncfusion.UI.Xaml.Grid;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CompararHashes_EA : ChromelessWindow
    {
        /// <summary>
        /// Passes straight through to Window.Title, so setting it in the constructor sets the
        /// window caption.
        /// </summary>
        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        public ObservableCollection<FileInfo> ListaArquivos { get; set; }
        public Dictionary<string, List<ResultadoHashComparacao>> DicionarioHashesEncontradas { get; set; } = new Dictionary<string, List<ResultadoHashComparacao>>();
        public Hashtable HashTableHashes { get; set; } = new Hashtable();
        public bool AlteracaoPendente { get; set; }
        private int TotalDeArquivos { get; set; }
        private List<Colecao> ColecoesSelecionadas { get; set; } = new List<Colecao>();
        private List<Dispositivo> Dispositivos { get; set; } = new List<Dispositivo>();
        private bool ProcessarImagens { get; set; }
        private bool ProcessarVideos { get; set; }
        private bool ProcessarAudios { get; set; }
        private bool ProcessarDocumentos { get; set; }
        private bool ProcessarBancoDeDados { get; set; }
        private bool ProcessarOutros { get; set; }
        private bool ProcessarProgramas { get; set; }

        public List<ArquivoEvidencia> ArquivoDeEvidencias { get; set; } = new List<ArquivoEvidencia>();
        /// <summary>
        /// Keyed by file hash, with one entry per occurrence. After DoWork every remaining list
        /// holds two or more entries, which may come from different collections and evidences. It
        /// is emptied on error, so a later run starts from an empty map.
        /// </summary>
        public Dictionary<string, List<ArquivoHash>> ArquivosComMesmoHash { get; set; } = new Dictionary<string, List<ArquivoHash>>();
        /// <summary>
        /// Its events are wired in the constructor. It is set to report progress and to accept
        /// cancellation requests.
        /// </summary>
        private readonly BackgroundWorker Worker = new BackgroundWorker();
        /// <summary>
        /// Set by the Closing handler and read by RunWorkerCompleted, which can still fire after
        /// the window has begun closing.
        /// </summary>
        private bool JanelaFechando { get; set; }

        List<Aba> abas = new List<Aba>();
        private AmbienteExploradorDeArquivos Ambiente { get; set; }
        /// <summary>
        /// Filled with every collection passed to the constructor. DoWork walks this list, so the
        /// comparison covers all of them.
        /// </summary>
        public List<Colecao> ColecoesMarcadas { get; set; } = new List<Colecao>();
        /// <summary>
        /// One occurrence of a file under a hash. It carries the collection's colour and name and
        /// the evidence letter, so the caller can show where each copy came from.
        /// </summary>
        public class ArquivoHash
        {
            public ArquivoEvidencia Arquivo { get; set; }
            public Brush CorColecao { get; set; }
            public string Colecao { get; set; }
            public string Evidencia { get; set; }
            public char EvidenciaLetra { get; set; }
        }

        /// <summary>
        /// InitializeComponent must run first, because CarregarColecaoEEvidencia adds nodes to
        /// tvColecaoEvidencias, which it creates. Worker handlers are attached here so they are in
        /// place before any run starts.
        /// </summary>
        public CompararHashes_EA(List<Colecao> colecoes)
        {
            InitializeComponent();

            TituloJanela = Languages.Lang.Label("Comparar_Hashes");
            IconeJanela = "ExploradorArquivos";
            Topo = "Topo_Explorador_Arquivos";
            CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            Background = CorJanela;

            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
            Worker.WorkerSupportsCancellation = true;

            foreach (Colecao item in colecoes)
            {
                CarregarColecaoEEvidencia(item);
                GetDadosDoArquivo(item.Evidencias);
                ColecoesMarcadas.Add(item);
            }
            
        }

        /// <summary>
        /// Appends the files of each evidence to ArquivoDeEvidencias. It is called once per
        /// collection, so the list accumulates across collections. An evidence passed twice has its
        /// files added twice.
        /// </summary>
        void GetDadosDoArquivo(List<Evidencia> evidencias)
        {
            foreach (var item in evidencias)
            {
                ArquivoDeEvidencias.AddRange(item.ArquivosDaEvidencia);
            }
        }

        /// <summary>
        /// Adds one tree node per collection, tagged with the Colecao, and under it one child node
        /// per evidence, tagged with the Evidencia. Dispatcher.Invoke runs the work on the UI
        /// thread. When it is called from that thread, as in the constructor, the delegate runs
        /// inline and the nested Invoke does the same.
        /// </summary>
        private void CarregarColecaoEEvidencia(Colecao colecao)
        {
            TreeViewItem tviColecaoCarregada = null;

            Application.Current.Dispatcher.Invoke(() =>
            {
                tviColecaoCarregada = new TreeViewItem();
                tviColecaoCarregada.Header = new UCCheckBoxColecoes(colecao, CheckboxColecao_Checked);
                tviColecaoCarregada.Padding = new Thickness(5);
                tviColecaoCarregada.IsExpanded = true;
                tviColecaoCarregada.Tag = colecao;
                tviColecaoCarregada.MouseLeftButtonUp += tviColecao_MouseLeftButtonUp;
                tvColecaoEvidencias.Items.Add(tviColecaoCarregada);

                foreach (Evidencia evidencia in colecao.Evidencias)
                {
                    // Mutates the Evidencia passed in, stamping it with the owning collection's
                    // Guid.
                    evidencia.Colecao = colecao.EntidadeColecao.Guid;
                    TreeViewItem tviEvidencia = null;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tviEvidencia = new TreeViewItem();
                        tviEvidencia.Header = new UCCheckBoxEvidencias(colecao, evidencia, CheckboxEvidencia_Checked);
                        tviEvidencia.Padding = new Thickness(5);
                        tviEvidencia.IsExpanded = true;
                        tviEvidencia.Tag = evidencia;
                        tviEvidencia.MouseLeftButtonUp += tviEvidencia_MouseLeftButtonUp;
                        tviColecaoCarregada.Items.Add(tviEvidencia);
                    });
                }
            });
        }

        /// <summary>
        /// Builds the header from the icon and top image resources named in the constructor, with
        /// the ribbon and tab areas collapsed. The progress bar is only prepared here. Its
        /// visibility is switched in btnProcessar_Click and RunWorkerCompleted.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UCRibbonAreaAbas ucAbas = new UCRibbonAreaAbas(abas);
            ucAbas.CorJanela = CorJanela;
            ucAbas.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
            ucAbas.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;
            ucAbas.gridRibbon.Visibility = Visibility.Collapsed;
            ucAbas.gridAbas.Visibility = Visibility.Collapsed;
            ucAbas.gridIcone.Height = 40;
            ucAbas.ImgBackground.Width = 400;
            borderTopo.Child = ucAbas;

            ucProgressBar.SetLabel(Languages.Lang.Message("Comparando_Hashes_TP"));
            ucProgressBar.progressBar.IsIndeterminate = true;
            ucProgressBar.progressBar.Progress = 70;
        }

        /// <summary>
        /// Runs on a thread-pool thread and reads only the flags and the entity lists. If no
        /// category is checked, the filter matches nothing, the map stays empty, and completion
        /// reports that no equal hash was found.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<Categoria> categoriasSelecionadas = new List<Categoria>();
            if (ProcessarImagens)
            {
                categoriasSelecionadas.Add(Categoria.Imagem);
            }
            if (ProcessarVideos)
            {
                categoriasSelecionadas.Add(Categoria.Video);
            }
            if (ProcessarAudios)
            {
                categoriasSelecionadas.Add(Categoria.Audio);
            }
            if (ProcessarDocumentos)
            {
                categoriasSelecionadas.Add(Categoria.Documento);
            }
            if (ProcessarProgramas)
            {
                categoriasSelecionadas.Add(Categoria.Programa);
            }
            if (ProcessarBancoDeDados)
            {
                categoriasSelecionadas.Add(Categoria.BancoDeDados);
            }
            if (ProcessarOutros)
            {
                categoriasSelecionadas.Add(Categoria.Outros);
            }

            foreach (var colecao in ColecoesMarcadas)
            {
                
                foreach (var evidencia in colecao.Evidencias)
                {
                    // The filter is lazy and checks each file's Categoria against at most seven
                    // chosen categories.
                    var hashes = evidencia.ArquivosDaEvidencia.Where(arq => categoriasSelecionadas.Contains(arq.Categoria));
                    foreach (var arquivo in hashes)
                    {
                        // The first file with a hash creates its list, and later files with the
                        // same hash are appended. For example, three files with hashes H, H and K
                        // give H with 2 entries and K with 1, and K is then removed below.
                        if(ArquivosComMesmoHash.ContainsKey(arquivo.Hash))
                        {
                            ArquivosComMesmoHash[arquivo.Hash].Add(new ArquivoHash() { Arquivo = arquivo, CorColecao = colecao.Cor, Colecao = colecao.Nome, EvidenciaLetra = evidencia.LetraIdentificadora });
                        } else
                        {
                            ArquivosComMesmoHash.Add(arquivo.Hash, new List<ArquivoHash>() { new ArquivoHash() { Arquivo = arquivo, CorColecao = colecao.Cor, Colecao = colecao.Nome, EvidenciaLetra = evidencia.LetraIdentificadora } });
                        }
                    }
                }
            }

            //Remove as hashes que possuem apenas um arquivo.
            foreach (KeyValuePair<string, List<ArquivoHash>> pair in ArquivosComMesmoHash.Where(x => x.Value.Count == 1).ToList())
            {
                // Removing entries inside this loop works only because the query was copied with
                // ToList. Enumerating the dictionary directly while removing would throw
                // InvalidOperationException.
                ArquivosComMesmoHash.Remove(pair.Key);
            }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs on the UI thread. Nothing is reported once the window is closing. On e.Error the
        /// message is shown and the window stays open. e.Cancelled is not checked, so the result
        /// is reported even after a cancel.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The buttons and progress bar are restored before the JanelaFechando check, so the
            // controls are reset even when nothing else is reported.
            ucProgressBar.Visibility = Visibility.Collapsed;
            btnCancelar.Visibility = Visibility.Collapsed;
            btnProcessar.Visibility = Visibility.Visible;

            if (JanelaFechando)
            {
                return;
            }

            if (e.Error != null)
            {
                ArquivosComMesmoHash.Clear();
                CbMessageBox.Show(e.Error.Message, Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                return;
            }

            // Count is the number of distinct shared hashes, not the number of files. Two hashes
            // held by 3 and 2 files report 2.
            if (ArquivosComMesmoHash.Count == 0)
            {
                CbMessageBox.Show(Languages.Lang.Label("Comparacao_concluida") + "\n" + Languages.Lang.Message("Nenhuma_hash_igual_encontrada"), Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                // On a window opened with ShowDialog, this value is returned to the caller. False
                // means no duplicates and true means at least one shared hash.
                DialogResult = false;
            }
            else
            {
                CbMessageBox.Show(Languages.Lang.Label("Comparacao_concluida") + "\n" + Languages.Lang.Message("p0_hashes_iguais_encontradas", ArquivosComMesmoHash.Count()), Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                DialogResult = true;
            }

            Close();
        }

        /// <summary>
        /// The worker may not touch controls, so the chosen categories are read into the
        /// Processar* flags here, before it starts.
        /// </summary>
        private void btnProcessar_Click(object sender, RoutedEventArgs e)
        {
            ProcessarImagens = ckImagens.IsChecked == true;
            ProcessarVideos = ckVideos.IsChecked == true;
            ProcessarAudios = ckAudios.IsChecked == true;
            ProcessarDocumentos = ckDocumentos.IsChecked == true;
            ProcessarProgramas = ckProgramas.IsChecked == true;
            ProcessarBancoDeDados = ckBancosDeDados.IsChecked == true;
            ProcessarOutros = ckOutros.IsChecked == true;
            ucProgressBar.Visibility = Visibility.Visible;
            btnProcessar.Visibility = Visibility.Collapsed;
            btnCancelar.Visibility = Visibility.Visible;
            // RunWorkerAsync throws InvalidOperationException while the worker is busy. Hiding
            // btnProcessar above prevents a second start through this button until completion
            // shows it again.
            Worker.RunWorkerAsync();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Worker.CancelAsync();
        }

        private void tviDiretorios_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void CheckboxColecao_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            { }
        }

        private void CheckboxEvidencia_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void tviEvidencia_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void tviColecao_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Cancelling while the worker is busy does not stop DoWork, so RunWorkerCompleted can
        /// still run after the window has closed; JanelaFechando makes it return at once.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                JanelaFechando = true;
                if (Worker.IsBusy)
                {
                    Worker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void ckImagens_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckImagens_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void ckVideos_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckVideos_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void ckAudios_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckAudio_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void ckDocumentos_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckDocumentos_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void ckProgramas_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckProgramas_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void ckBancosDeDados_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckBancosDeDados_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void ckOutros_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckOutros_Unchecked(object sender, RoutedEventArgs e)
        {

        }
    }
}
