/*
 * Lets the user tick devices and file types, then finds file hashes that two or more of the ticked
 * devices share. The constructor adds one checkbox control per device and wires a
 * BackgroundWorker. The process button copies the checkbox states into private properties, because
 * the worker thread must not read WPF controls, and then starts the worker. The worker compares
 * every pair of ticked devices and fills DicionarioHashesEncontradas, keyed by hash, with the
 * matching files from both sides. When it finishes without being cancelled and the window is not
 * closing, a message gives the number of shared hashes and the window closes with DialogResult
 * true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CompararHashes
    {
        #region "Variaveis e Propriedades"
        private List<Aba> abas = new();
        public string TituloJanela { get => Title; set => Title = value; }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read; no darkened brush is stored.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);
        public ObservableCollection<FileInfo> ListaArquivos { get; set; }
        public bool AlteracaoPendente { get; set; }

        // PROPRIEDADES DE APOIO//
        private int TotalDeArquivos { get; set; }

        /// <summary>
        /// One worker per window, reused by every run; its handlers are attached once in the
        /// constructor.
        /// </summary>
        private readonly BackgroundWorker Worker = new BackgroundWorker();
        /// <summary>
        /// Set by the Closing handler so that the completed handler skips its message and its Close
        /// call.
        /// </summary>
        private bool JanelaFechando { get; set; }
        /// <summary>
        /// Result of the last run: each key is a hash found on at least two ticked devices, and
        /// each value holds the files with that hash, at most one entry per FullName. It is
        /// replaced at the start of every run.
        /// </summary>
        public Dictionary<string, List<ResultadoHashComparacao>> DicionarioHashesEncontradas = new();
        public Hashtable HashTableHashes { get; set; } = new();
        /// <summary>
        /// Snapshots of the file type checkboxes, taken in btnProcessar_Click; the worker reads
        /// these instead of the controls.
        /// </summary>
        private bool ProcessarImagens { get; set; }
        private bool ProcessarVideos { get; set; }
        private bool ProcessarAudios { get; set; }
        private bool ProcessarDocumentos { get; set; }
        private bool ProcessarTextos { get; set; }
        private bool ProcessarBancosDeDados { get; set; }
        private bool ProcessarConfiguracoes { get; set; }
        /// <summary>
        /// Ticked devices, in the order of their checkboxes; the worker pairs them by index.
        /// </summary>
        private List<Dispositivo> ListaDispositivosSelecionados { get; set; } = new();
        #endregion
        #region "Construtor e Load"
        public CompararHashes(List<Dispositivo> listaDispositivos)
        {
            InitializeComponent();

            // Kept as the full list; the comparison uses only ListaDispositivosSelecionados.
            Dispositivos = listaDispositivos;
            TituloJanela = Lang.Label("Comparar_Hashes");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            // The same brush is handed to the header control in the Loaded handler.
            CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            Background = CorJanela;

            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
            // Both the cancel button and the Closing handler call CancelAsync, which throws
            // InvalidOperationException unless cancellation support is on.
            Worker.WorkerSupportsCancellation = true;

            CarregarListaDispositivos(listaDispositivos);
        }

        private void CarregarListaDispositivos(List<Dispositivo> dispositivos)
        {
            foreach (var disp in dispositivos)
            {
                // Each control carries its device, which btnProcessar_Click reads back through
                // DispositivoCelular when the box is ticked.
                var item = new UCCheckBoxDispositivo(disp, Checkbox_Checked);
                spEvidencias.Children.Add(item);
            }

        }
        private List<Dispositivo> Dispositivos { get; set; } = new();

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var ucRibbonAreaAbas = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource
            };
            // Only the icon strip and the background image of the header stay visible, since this
            // window has no ribbon or tabs.
            ucRibbonAreaAbas.gridRibbon.Visibility = Visibility.Collapsed;
            ucRibbonAreaAbas.gridAbas.Visibility = Visibility.Collapsed;
            ucRibbonAreaAbas.gridIcone.Height = 40;
            ucRibbonAreaAbas.ImgBackground.Width = 400;

            borderTopo.Child = ucRibbonAreaAbas;

            // The bar is indeterminate because the worker does not report progress.
            ucProgressBar.SetLabel(Lang.Message("Comparando_Hashes_TP"));
            ucProgressBar.progressBar.IsIndeterminate = true;
            ucProgressBar.progressBar.Progress = 70;
        }

        #endregion
        #region "Funções da tela"
        private void Worker_DoWork(object? sender, DoWorkEventArgs e)
        {
            // A fresh dictionary for each run, so hashes from an earlier run do not carry into the
            // new count.
            DicionarioHashesEncontradas = new Dictionary<string, List<ResultadoHashComparacao>>();

            // Keeping i < j visits each unordered pair once: for three devices the pairs are
            // (0,1), (0,2) and (1,2). With fewer than two ticked devices the inner loop never
            // runs, the result stays empty and the message reports zero.
            for (int i = 0; i < ListaDispositivosSelecionados.Count; i++)
            {
                for (int j = i + 1; j < ListaDispositivosSelecionados.Count; j++)
                {
                    // Checked before each pair. Setting e.Cancel makes e.Cancelled true in the
                    // completed handler, which then skips the message and the close.
                    if (Worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // hashes holds device i's hashes and hashes2 holds device j's, each gathered
                    // only from the ticked file types. With no type ticked, both stay empty and
                    // the pair yields nothing.
                    var hashes = new List<string>();
                    var hashes2 = new List<string>();
                    if (ProcessarImagens)
                    {
                        hashes.AddRange(ListaDispositivosSelecionados[i].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Imagem).Select(x => x.Hash).ToList());
                        hashes2.AddRange(ListaDispositivosSelecionados[j].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Imagem).Select(x => x.Hash).ToList());
                    }

                    if (ProcessarAudios)
                    {
                        hashes.AddRange(ListaDispositivosSelecionados[i].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Audio).Select(x => x.Hash).ToList());
                        hashes2.AddRange(ListaDispositivosSelecionados[j].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Audio).Select(x => x.Hash).ToList());
                    }

                    if (ProcessarVideos)
                    {
                        hashes.AddRange(ListaDispositivosSelecionados[i].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Video).Select(x => x.Hash).ToList());
                        hashes2.AddRange(ListaDispositivosSelecionados[j].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Video).Select(x => x.Hash).ToList());
                    }

                    if (ProcessarDocumentos)
                    {
                        hashes.AddRange(ListaDispositivosSelecionados[i].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Documento).Select(x => x.Hash).ToList());
                        hashes2.AddRange(ListaDispositivosSelecionados[j].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Documento).Select(x => x.Hash).ToList());
                    }

                    if (ProcessarTextos)
                    {
                        hashes.AddRange(ListaDispositivosSelecionados[i].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Texto).Select(x => x.Hash).ToList());
                        hashes2.AddRange(ListaDispositivosSelecionados[j].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Texto).Select(x => x.Hash).ToList());
                    }

                    if (ProcessarBancosDeDados)
                    {
                        hashes.AddRange(ListaDispositivosSelecionados[i].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.BancosDeDados).Select(x => x.Hash).ToList());
                        hashes2.AddRange(ListaDispositivosSelecionados[j].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.BancosDeDados).Select(x => x.Hash).ToList());
                    }

                    if (ProcessarConfiguracoes)
                    {
                        hashes.AddRange(ListaDispositivosSelecionados[i].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Configuracoes).Select(x => x.Hash).ToList());
                        hashes2.AddRange(ListaDispositivosSelecionados[j].ListaHashes.Where(x => x.Tipo == TiposArquivosExploradorCelulares.Configuracoes).Select(x => x.Hash).ToList());
                    }


                    // Intersect returns distinct values, so a hash listed several times on either
                    // side appears once: [h1, h2, h2] against [h2, h3] gives [h2].
                    var interseccao = hashes.Intersect(hashes2).ToList();

                    if (interseccao.Any())
                    {
                        foreach (var hash in interseccao)
                        {
                            // Checked again for each hash, so a pair with many matches can still
                            // be cancelled partway through.
                            if (Worker.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }

                            // The lookup matches on hash alone, so Tipo and Arquivos come from the
                            // first entry in ListaHashes with that hash, whatever its type.
                            var sourceName = ListaDispositivosSelecionados[i].ListaHashes.FirstOrDefault(x => x.Hash == hash);
                            var sourceName2 = ListaDispositivosSelecionados[j].ListaHashes.FirstOrDefault(x => x.Hash == hash);

                            // A hash shared by several pairs keeps a single list, so it gathers
                            // files from every device it was matched on.
                            if (!DicionarioHashesEncontradas.ContainsKey(hash))
                            {
                                DicionarioHashesEncontradas.Add(hash, new List<ResultadoHashComparacao>());
                            }

                            foreach (var arquivo in sourceName.Arquivos)
                            {
                                // Skips any file whose FullName is already listed under this hash,
                                // from any device. Device i's files are met again when it is
                                // paired with a later device, and this check keeps them from being
                                // added twice.
                                if (!DicionarioHashesEncontradas[hash].Any(x => x.Arquivo.FullName == arquivo.FullName))
                                {
                                    DicionarioHashesEncontradas[hash].Add(new ResultadoHashComparacao
                                    {
                                        Tipo = sourceName.Tipo,
                                        Dispositivo = ListaDispositivosSelecionados[i],
                                        Arquivo = arquivo
                                    });
                                }
                            }

                            foreach (var arquivo in sourceName2.Arquivos)
                            {
                                if (!DicionarioHashesEncontradas[hash].Any(x => x.Arquivo.FullName == arquivo.FullName))
                                {
                                    DicionarioHashesEncontradas[hash].Add(new ResultadoHashComparacao
                                    {
                                        Tipo = sourceName2.Tipo,
                                        Dispositivo = ListaDispositivosSelecionados[j],
                                        Arquivo = arquivo
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        private void Worker_ProgressChanged(object? sender, ProgressChangedEventArgs e)
        {
        }

        private void Worker_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            // The controls are restored before the early return, so a cancelled run leaves the
            // window ready for another attempt.
            ucProgressBar.Visibility = Visibility.Collapsed;
            btnCancelar.Visibility = Visibility.Collapsed;
            btnProcessar.Visibility = Visibility.Visible;

            // While the window is closing, the message and Close are skipped because the close is
            // already under way.
            if (e.Cancelled || JanelaFechando)
            {
                return;
            }

            // The count is the number of distinct matching hashes, not the number of files. This
            // message and the close run only when the comparison finished.
            CbMessageBox.Show(
                Lang.Label("Comparacao_concluida")
                + "\n" +
                Lang.Message("p0_hashes_iguais_encontradas", DicionarioHashesEncontradas.Count()),
                Lang.Label("Explorador_de_Celulares"),
                MessageBoxBotao.OK, MessageBoxImagem.Happy);

            DialogResult = true;
            Close();
        }


        #endregion
        #region "Eventos"

        /// <summary>
        /// Reads the file types and the ticked devices, then starts the comparison in the worker.
        /// </summary>
        private void btnProcessar_Click(object sender, RoutedEventArgs e)
        {
            // The states are copied into properties here because the worker runs on another
            // thread, and WPF controls may be read only on the UI thread.
            ProcessarImagens = ckImagens.IsChecked == true;
            ProcessarVideos = ckVideos.IsChecked == true;
            ProcessarAudios = ckAudios.IsChecked == true;
            ProcessarDocumentos = ckDocumentos.IsChecked == true;
            ProcessarTextos = ckTextos.IsChecked == true;
            ProcessarBancosDeDados = ckBancosDeDados.IsChecked == true;
            ProcessarConfiguracoes = ckConfiguracoes.IsChecked == true;
            // Takes the device of each ticked UCCheckBoxDispositivo in panel order; unticked
            // devices take no part in the comparison.
            ListaDispositivosSelecionados = spEvidencias.Children.OfType<UCCheckBoxDispositivo>()
                .Where(uc => uc.cbDispositivo.IsChecked == true).Select(uc => uc.DispositivoCelular).ToList();

            ucProgressBar.Visibility = Visibility.Visible;
            // Hiding the process button while the worker runs keeps RunWorkerAsync from being
            // called on a busy worker, which would throw InvalidOperationException.
            btnProcessar.Visibility = Visibility.Collapsed;
            btnCancelar.Visibility = Visibility.Visible;
            Worker.RunWorkerAsync();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Only requests cancellation. The worker stops at its next CancellationPending check,
            // and the completed handler then restores the buttons.
            Worker.CancelAsync();
        }

        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void ChromelessWindow_Closing(object? sender, CancelEventArgs e)
        {
            try
            {
                // Set before cancelling, so that whenever the completed handler runs it sees the
                // window is closing and neither shows the result nor calls Close. The close itself
                // is not held back.
                JanelaFechando = true;
                if (Worker.IsBusy)
                {
                    Worker.CancelAsync();
                }
            }
            catch (Exception ex)
            {

                // An exception from the cancel request is shown to the user, and the close goes
                // ahead.
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Explorador_de_Celulares"),
                    MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
        #endregion
    }
}
