/*
 * A WPF user control that lets the user add image folders, choose which of them to process, and
 * run face extraction over their files on a background task, grouping the faces found per folder
 * in FacesDasPastas. A run goes from btnProcessar_Click through Task.Run into
 * PrepararArquivosDasPastasSelecinadas, then ProcessarFacesDosArquivos for each folder and
 * ExtrairFacesDoArquivo for each file inside Parallel.For. Worker threads read dependency
 * properties and touch controls only through Application.Current.Dispatcher. The list box
 * selection fills _pastasSelecionadas, the size text boxes fill TamanhoMenor and TamanhoMaior, and
 * the slider sets Threshold. A token callback sets the CancelarProcesso flag, and folders with
 * their faces are saved to and restored from a JObject.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFontePastas : UserControl
    {
        #region DependencyProperty
        /// <summary>
        /// The default collection in this metadata is one instance shared by every control of this
        /// type, which is why the constructor assigns a fresh collection.
        /// </summary>
        private static readonly DependencyProperty SourcePastasProperty =
        DependencyProperty.Register("SourcePastas", typeof(ObservableCollection<PastaFaces>), typeof(UCFontePastas), new PropertyMetadata(new ObservableCollection<PastaFaces>()));

        /// <summary>
        /// Folders the user has added; each is added at most once, keyed by FullPath.
        /// </summary>
        public ObservableCollection<PastaFaces> SourcePastas
        {
            get { return (ObservableCollection<PastaFaces>)GetValue(SourcePastasProperty); }
            set { SetValue(SourcePastasProperty, value); }
        }

        private static readonly DependencyProperty FacesDasPastasProperty =
        DependencyProperty.Register("FacesDasPastas", typeof(ObservableCollection<ItemFotoFace>), typeof(UCFontePastas), new PropertyMetadata(new ObservableCollection<ItemFotoFace>()));

        /// <summary>
        /// One ItemFotoFace per processed folder, matched by Nome equal to the folder's FullPath,
        /// holding every face found in that folder.
        /// </summary>
        public ObservableCollection<ItemFotoFace> FacesDasPastas
        {
            get { return (ObservableCollection<ItemFotoFace>)GetValue(FacesDasPastasProperty); }
            set { SetValue(FacesDasPastasProperty, value); }
        }

        private static readonly DependencyProperty IncluirSubPastasProperty =
        DependencyProperty.Register("IncluirSubPastas", typeof(bool), typeof(UCFontePastas));

        public bool IncluirSubPastas
        {
            get { return (bool)GetValue(IncluirSubPastasProperty); }
            set { SetValue(IncluirSubPastasProperty, value); }
        }

        private static readonly DependencyProperty FiltrarTamanhoDeArquivoMaiorProperty =
        DependencyProperty.Register("FiltrarTamanhoDeArquivoMaior", typeof(bool), typeof(UCFontePastas));

        public bool FiltrarTamanhoDeArquivoMaior
        {
            get { return (bool)GetValue(FiltrarTamanhoDeArquivoMaiorProperty); }
            set { SetValue(FiltrarTamanhoDeArquivoMaiorProperty, value); }
        }

        private static readonly DependencyProperty FiltrarTamanhoDeArquivoMenorProperty =
        DependencyProperty.Register("FiltrarTamanhoDeArquivoMenor", typeof(bool), typeof(UCFontePastas));

        public bool FiltrarTamanhoDeArquivoMenor
        {
            get { return (bool)GetValue(FiltrarTamanhoDeArquivoMenorProperty); }
            set { SetValue(FiltrarTamanhoDeArquivoMenorProperty, value); }
        }

        private static readonly DependencyProperty ApenasArquivosNaoProcessadosProperty =
        DependencyProperty.Register("ApenasArquivosNaoProcessados", typeof(bool), typeof(UCFontePastas));

        /// <summary>
        /// When true, only files whose FacesProcessadas list is empty are sent for extraction.
        /// </summary>
        public bool ApenasArquivosNaoProcessados
        {
            get { return (bool)GetValue(ApenasArquivosNaoProcessadosProperty); }
            set { SetValue(ApenasArquivosNaoProcessadosProperty, value); }
        }

        private static readonly DependencyProperty TotalFacesProcessadasProperty =
        DependencyProperty.Register("TotalFacesProcessadas", typeof(string), typeof(UCFontePastas));

        /// <summary>
        /// Running total kept as a decimal string; an empty string is read as 0 when faces are
        /// added.
        /// </summary>
        public string TotalFacesProcessadas
        {
            get { return (string)GetValue(TotalFacesProcessadasProperty); }
            set { SetValue(TotalFacesProcessadasProperty, value); }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Holds the negated slider value and is passed on each call to GetFacesDaImagem.
        /// </summary>
        private double Threshold { get; set; }
        /// <summary>
        /// Mirrors the list box's selected items; it is rebuilt on every selection change and is
        /// the set a run processes.
        /// </summary>
        private List<PastaFaces> _pastasSelecionadas { get; set; } = new List<PastaFaces>();
        private CancellationTokenSource? CancellationToken { get; set; }
        /// <summary>
        /// Set by the token's registered callback and polled by the folder loop and by each
        /// parallel iteration; MostrarResultadosNaTela resets it.
        /// </summary>
        private bool CancelarProcesso = false;
        private int TotalArquivosParaProcessamento { get; set; }
        /// <summary>
        /// Minimum file size in bytes, written only by
        /// AtualizarContagemDeArquivosParaProcessamentoComFiltros, so the minimum size filter
        /// relies on that method having run.
        /// </summary>
        private long TamanhoMenor { get; set; }
        private long TamanhoMaior { get; set; }
        #endregion
        public UCFontePastas()
        {
            // Assigning new collections here gives each instance its own lists instead of the
            // shared metadata default.
            SourcePastas = new ObservableCollection<PastaFaces>();
            FacesDasPastas = new ObservableCollection<ItemFotoFace>();
            InitializeComponent();
        }

        #region Methods
        #region PublicMethods
        /// <summary>
        /// Resets the face total and empties both the folder list and the per folder face list.
        /// </summary>
        internal void LimparControles()
        {
            TotalFacesProcessadas = string.Empty;
            SourcePastas.Clear();
            FacesDasPastas.Clear();
        }

        #endregion
        #region PrivateMethods
        /// <summary>
        /// Runs on the worker thread. It starts the face helper, processes the selected folders one
        /// at a time, and stops the helper afterwards. The progress bar is reset for each folder
        /// using that folder's image count.
        /// </summary>
        private void PrepararArquivosDasPastasSelecinadas(CancellationToken token)
        {
            ReconhecimentoFacialHelper.Inicializar();
            foreach (var item in _pastasSelecionadas)
            {
                // Checked between folders so a cancel stops before the next folder starts.
                if (CancelarProcesso)
                    return;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.InicializarProgressBar(Lang.Label("Processando_pasta_P0_Imagem_P1_de_P2", new object[] { item.NomePasta, 1, item.ContagemImagens }), item.ContagemImagens, false);
                });
                ProcessarFacesDosArquivos(item, token);
            }
            ReconhecimentoFacialHelper.Encerrar();
        }
        /// <summary>
        /// Processes one folder. Dispatcher values are copied into locals first so the parallel
        /// body does not marshal for them on every file. A new folder item is added to
        /// FacesDasPastas only after the loop has finished.
        /// </summary>
        private void ProcessarFacesDosArquivos(PastaFaces item, CancellationToken token)
        {

            var contador = 1;
            bool apenasArquivosProcessados = false;
            bool adicionarItensNaLista = false;
            ItemFotoFace itemFotoFace = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Dependency properties must be read on the UI thread, so the flag is copied here
                // once for the whole folder.
                apenasArquivosProcessados = ApenasArquivosNaoProcessados;
                (adicionarItensNaLista, itemFotoFace) = PrepararItensParaListaDeFacesDoControle(item);
            });
            // The degree of parallelism is ceiling(ProcessorCount × 0.75 × 2). For example, 8
            // cores give 6 × 2 = 12 and 1 core gives ceiling(1.5) = 2.
            Parallel.For(0, item.ArquivosFaces.Count, new ParallelOptions { MaxDegreeOfParallelism = Convert.ToInt32(Math.Ceiling((Environment.ProcessorCount * 0.75) * 2.0)) }, index =>
            {
                // Iterations that start after a cancel return at once; iterations already running
                // finish their file.
                if (CancelarProcesso)
                    return;
                var arquivo = item.ArquivosFaces[index];
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The counter is incremented inside the dispatcher callback, which runs on the
                    // single UI thread, so increments from parallel iterations do not overlap.
                    ucProgressBar.AtualizarProgresso(Lang.Label("Processando_pasta_P0_Imagem_P1_de_P2", item.NomePasta, contador++, item.ContagemImagens));
                });
                if (ValidarArquivoPorFiltroDeProcessamento(arquivo))
                {
                    if (apenasArquivosProcessados)
                    {
                        // A file counts as unprocessed when its face list is empty, which includes
                        // a file whose earlier extraction found no faces.
                        if (arquivo.FacesProcessadas.Count == 0)
                        {
                            ExtrairFacesDoArquivo(itemFotoFace, arquivo, token);
                        }
                    }
                    else
                    {
                        ExtrairFacesDoArquivo(itemFotoFace, arquivo, token);
                    }
                }

            });
            // Adding only after Parallel.For keeps FacesDasPastas, an ObservableCollection owned
            // by the UI, from being changed during the parallel loop. An existing item was already
            // in the list and was filled in place.
            if (adicionarItensNaLista)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    FacesDasPastas.Add(itemFotoFace);
                });
            }
        }
        /// <summary>
        /// Called concurrently for files of the same folder. It loads the image, converts it to
        /// bytes and asks the helper for faces using Threshold and the token. It then stamps each
        /// face with its file name and path and appends the faces to the shared folder item.
        /// </summary>
        private void ExtrairFacesDoArquivo(ItemFotoFace itemFotoFace, ArquivoProcessamentoDeFace arquivo, CancellationToken token)
        {
            var infoArquivo = arquivo.FileInfo;
            List<FotoFace> FacesDaImagem = null;
            try
            {
                using (var imagemArquivo = System.Drawing.Image.FromFile(arquivo.FullName))
                {
                        // The helper fills FacesDaImagem through its out parameter. If loading or
                        // detection throws, the list stays null and the file's existing
                        // FacesProcessadas is left untouched.
                        ReconhecimentoFacialHelper.GetFacesDaImagem(ImagemHelper.imagemParaByteArray(imagemArquivo), out FacesDaImagem, token, Threshold);
                }
            }
            catch (Exception)
            {
                
            }
            if (FacesDaImagem != null)
            {
                FacesDaImagem.ForEach(x =>
                {
                    x.NomeArquivo = infoArquivo.Name;
                    x.CaminhoCompletoArquivo = infoArquivo.FullName;
                });
                arquivo.FacesProcessadas = FacesDaImagem;
                // ListaFaces is a plain list shared by all parallel iterations for this folder, so
                // appends are serialized with this lock.
                lock (itemFotoFace.ListaFaces)
                {
                    itemFotoFace.ListaFaces.AddRange(arquivo.FacesProcessadas);
                }
                // InvokeAsync queues the update without blocking the worker. Each queued call
                // parses the current string and adds this file's count, for example "12" plus 3
                // faces gives "15".
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    TotalFacesProcessadas = ((string.IsNullOrEmpty(TotalFacesProcessadas) ? 0 : Convert.ToInt32(TotalFacesProcessadas)) + arquivo.FacesProcessadas.Count).ToString();
                });
            }

        }
        /// <summary>
        /// Finds the FacesDasPastas entry whose Nome equals the folder's FullPath or creates a new
        /// one. The returned flag is true only for a new entry, which the caller must add. It reads
        /// FacesDasPastas, so it is called on the UI thread.
        /// </summary>
        private (bool, ItemFotoFace) PrepararItensParaListaDeFacesDoControle(PastaFaces item)
        {
            var novoRegistro = !FacesDasPastas.Any(x => x.Nome == item.FullPath);
            ItemFotoFace itemFotoFace;
            if (novoRegistro)
            {
                itemFotoFace = new ItemFotoFace(item.FullPath, Caseboard.Entities.FonteDeDadosFaces.Pasta);

            }
            else
            {
                itemFotoFace = FacesDasPastas.First(x => x.Nome == item.FullPath);
            }
            return (novoRegistro, itemFotoFace);
        }
        /// <summary>
        /// Applies the size filters in bytes. The Menor filter sets a minimum and the Maior filter
        /// sets a maximum, and both bounds are inclusive. For example, with TamanhoMenor 1,500,000
        /// and TamanhoMaior 5,000,000, a 2,000,000 byte file passes and a 900,000 byte file fails.
        /// </summary>
        private bool ValidarArquivoPorFiltroDeProcessamento(ArquivoProcessamentoDeFace arquivo)
        {
            // The file length is read on the worker thread before marshalling, so only the flag
            // checks run on the UI thread.
            var tamanho = arquivo.FileInfo.Length;
            var valor = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!FiltrarTamanhoDeArquivoMaior && !FiltrarTamanhoDeArquivoMenor)
                {
                    valor = true;
                    return;
                }
                if (FiltrarTamanhoDeArquivoMenor && !FiltrarTamanhoDeArquivoMaior)
                {
                    if (tamanho >= TamanhoMenor)
                    {
                        valor = true;
                        return;
                    }
                }
                else if (!FiltrarTamanhoDeArquivoMenor && FiltrarTamanhoDeArquivoMaior)
                {

                    if (tamanho <= TamanhoMaior)
                    {
                        valor = true;
                        return;
                    }
                }
                else if (FiltrarTamanhoDeArquivoMenor && FiltrarTamanhoDeArquivoMaior)
                {
                    if (tamanho <= TamanhoMaior && tamanho >= TamanhoMenor)
                    {
                        valor = true;
                        return;
                    }
                }
                else
                {
                    valor = false;
                }
            });
            return valor;

        }
        /// <summary>
        /// Creates a new token source for each run. Its callback turns Cancel into the
        /// CancelarProcesso flag that the loops poll.
        /// </summary>
        private void RegistrarCancelamentoDeProcesso()
        {
            CancellationToken = new CancellationTokenSource();
            CancellationToken.Token.Register(() => CancelarProcessamento());
        }
        private void CancelarProcessamento()
        {
            CancelarProcesso = true;
        }
        /// <summary>
        /// Updates the folder caption for none, one or many selected folders, then refreshes the
        /// file total. Without filters it sums each folder's ContagemImagens; otherwise it
        /// delegates to the filtered count.
        /// </summary>
        private void AlterarVisualizacaoDeProcessamento()
        {
            if (_pastasSelecionadas.Count.Equals(0))
            {
                txtCaminhoDaPasta.Text = Lang.Label("Nenhuma_pasta_selecionada");
                tbTotalArquivosProcessamento.Text = Lang.Label("Nenhuma_pasta_selecionada");
            }
            else if (_pastasSelecionadas.Count.Equals(1))
            {
                txtCaminhoDaPasta.Text = _pastasSelecionadas[0].FullPath;
            }
            else
            {
                txtCaminhoDaPasta.Text = Lang.Label("P0_pastas_selecionadas", _pastasSelecionadas.Count);
            }
            if (!FiltrarTamanhoDeArquivoMaior && !FiltrarTamanhoDeArquivoMenor)
            {
                tbTotalArquivosProcessamento.Text = _pastasSelecionadas.Sum(x => x.ContagemImagens).ToString();
            }
            else
            {
                AtualizarContagemDeArquivosParaProcessamentoComFiltros();
            }
        }
        /// <summary>
        /// Parses the size boxes as megabytes and counts the selected files that pass the active
        /// filters. It also stores the byte bounds that ValidarArquivoPorFiltroDeProcessamento
        /// later uses. An empty box for an active filter returns early and leaves the previous
        /// count and bound in place.
        /// </summary>
        private void AtualizarContagemDeArquivosParaProcessamentoComFiltros()
        {
            if (_pastasSelecionadas.Count == 0)
                return;
            double tamanhoMenor = 0;
            double tamanhoMaior = 0;
            if (FiltrarTamanhoDeArquivoMaior == false && FiltrarTamanhoDeArquivoMenor == false)
            {
                // With no filter active, this defers to the unfiltered total. That method calls
                // back here only when a filter is on, so the two methods do not loop.
                AlterarVisualizacaoDeProcessamento();
                return;
            }
            if (FiltrarTamanhoDeArquivoMenor)
            {
                if (string.IsNullOrEmpty(tbTamanhoMenor.Text))
                    return;
                // A comma is turned into a dot and parsed with the invariant culture, then scaled
                // by 1,000,000. For example, "1,5" becomes 1.5 and then 1,500,000 bytes.
                tamanhoMenor = Convert.ToDouble(tbTamanhoMenor.Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) * 1000000;
                TamanhoMenor = Convert.ToInt64(tamanhoMenor);
            }
            if (FiltrarTamanhoDeArquivoMaior)
            {
                if (string.IsNullOrEmpty(tbTamanhoMaior.Text))
                    return;
                tamanhoMaior = Convert.ToDouble(tbTamanhoMaior.Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) * 1000000;
                TamanhoMaior = Convert.ToInt64(tamanhoMaior);
            }
            if (FiltrarTamanhoDeArquivoMenor && !FiltrarTamanhoDeArquivoMaior)
            {
                tbTotalArquivosProcessamento.Text =
                    _pastasSelecionadas
                        .Select(x => x.ArquivosFaces)
                        .Sum(x => x.Where(arq => arq.FileInfo.Length >= tamanhoMenor).Count()).ToString();
            }
            else if (!FiltrarTamanhoDeArquivoMenor && FiltrarTamanhoDeArquivoMaior)
            {
                tbTotalArquivosProcessamento.Text =
                    _pastasSelecionadas
                        .Select(x => x.ArquivosFaces)
                        .Sum(x => x.Where(arq => arq.FileInfo.Length <= tamanhoMaior).Count()).ToString();

            }
            else
            {
                // Reached only when both filters are on, because the case with neither filter
                // returned earlier.
                tbTotalArquivosProcessamento.Text =
                    _pastasSelecionadas
                        .Select(x => x.ArquivosFaces)
                        .Sum(x => x.Where(arq => arq.FileInfo.Length <= tamanhoMaior && arq.FileInfo.Length >= tamanhoMenor).Count()).ToString();

            }
        }
        /// <summary>
        /// Runs on the UI thread after the background task ends. It clears the cancel flag so the
        /// next run is not stopped at once, restores the buttons and shows the completion message.
        /// </summary>
        private void MostrarResultadosNaTela()
        {
            CancelarProcesso = false;
            ucProgressBar.FinalizarProgresso();
            AlterarVisibilidadeDoBotaoProcessar(false);
            CbMessageBox.Show(Lang.Message("Processamento_de_faces_concluido_com_sucesso"), Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
        }
        #endregion
        #endregion
        #region Events
        /// <summary>
        /// Opens a multi-select folder picker. Each chosen folder is scanned with or without
        /// subfolders according to IncluirSubPastas at the moment it is added. Folders already in
        /// SourcePastas by FullPath are skipped, and new ones start marked as selected.
        /// </summary>
        private void btnAdicionarPasta_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new CommonOpenFileDialog();
                dlg.IsFolderPicker = true;
                dlg.Multiselect = true;
                if (dlg.ShowDialog() != CommonFileDialogResult.Ok)
                    return;
                var searchDirectory = IncluirSubPastas ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                foreach (var item in dlg.FileNames)
                {
                    var novaPastaFaces = new PastaFaces(item, searchDirectory);
                    if (!SourcePastas.Any(x => x.FullPath == novaPastaFaces.FullPath))
                    {
                        novaPastaFaces.Selecionado = true;
                        SourcePastas.Add(novaPastaFaces);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void ckIgnorarArquivosMenoresQue_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender == null)
                    return;
                AtualizarContagemDeArquivosParaProcessamentoComFiltros();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Accepts only digits and a single decimal separator. For example, after "1.5" a further
        /// "," or "." is rejected, and a letter fails the regex and is marked handled.
        /// </summary>
        private void tbTamanhoMenor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (e.Text == "." || e.Text == ",")
                {
                    if (((TextBox)sender).Text.Contains(".") || ((TextBox)sender).Text.Contains(","))
                    {
                        e.Handled = true;
                        return;
                    }
                }
                var textBoxValue = new Regex("[^0-9.,]");
                e.Handled = textBoxValue.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void tbTamanhoMenor_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Space)
                {
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Empty text is ignored so clearing the box does not recount with a missing value.
        /// </summary>
        private void tbTamanhoMenor_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(((TextBox)sender).Text))
                    AtualizarContagemDeArquivosParaProcessamentoComFiltros();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void sliderAcuracia_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Threshold is stored as the negated slider value, and the label shows the
                // positive value again. For example, 0.6 gives Threshold -0.6 and the text "0.6".
                Threshold = (((Slider)sender).Value) * -1;
                tbThreshould.Text = (Threshold * -1).ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Does nothing when no folder is selected. The token source is created before the work
        /// starts so Cancel has something to act on. The await returns to the UI thread, so
        /// MostrarResultadosNaTela can touch controls directly.
        /// </summary>
        private async void btnProcessar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_pastasSelecionadas.Count.Equals(0))
                    return;
                RegistrarCancelamentoDeProcesso();
                AlterarVisibilidadeDoBotaoProcessar(true);
                await Task.Run(() =>
                {
                    PrepararArquivosDasPastasSelecinadas(CancellationToken.Token);
                }, CancellationToken.Token);

                MostrarResultadosNaTela();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Swaps the buttons so only Cancel is visible during a run and only Process is visible
        /// otherwise.
        /// </summary>
        private void AlterarVisibilidadeDoBotaoProcessar(bool iniciarProcesso)
        {
            if (iniciarProcesso)
            {
                btnProcessar.Visibility = Visibility.Hidden;
                btnCancelar.Visibility = Visibility.Visible;
            }
            else
            {
                btnProcessar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Asks for confirmation, then cancels the current token, which sets CancelarProcesso
        /// through the registered callback and is also passed to the face helper.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var resultado = CbMessageBox.Show(Lang.Message("Deseja_cancelar_o_processamento_de_faces"), Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (resultado == MessageBoxResult.No)
                    return;
                CancellationToken!.Cancel();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Rebuilds the selection list from the list box and refreshes the caption and the file
        /// count.
        /// </summary>
        private void lbPastas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                _pastasSelecionadas.Clear();
                _pastasSelecionadas.AddRange(lbPastas.SelectedItems.Cast<PastaFaces>());
                AlterarVisualizacaoDeProcessamento();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows a context menu with a single delete entry, and only when at least one folder is
        /// selected.
        /// </summary>
        private void lbPastas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_pastasSelecionadas.Count == 0)
                    return;
                var menuContexto = new ContextMenu() { Style = System.Windows.Application.Current.Resources["MDContextMenu"] as System.Windows.Style };
                ContextMenuHelper.CriarItem(Lang.Label("Excluir"), menuContexto, "Excluir", miExcluirPasta, null);
                menuContexto.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Removes the selected folders from the selection, from SourcePastas and from
        /// FacesDasPastas, matching face entries to folders through FullPath.
        /// </summary>
        private void miExcluirPasta(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_pastasSelecionadas.Count == 0)
                    return;
                var result = CbMessageBox.Show(_pastasSelecionadas.Count == 1 ? Lang.Message("Deseja_excluir_a_pasta_P0_selecionada_Esta_acao_ira_remover_as_faces_ja_processadas_na_pasta", _pastasSelecionadas[0].NomePasta)
                                                  : Lang.Message("Deseja_excluir_as_pastas_selecionadas_Esta_acao_ira_remover_as_faces_ja_processadas_nas_pastas")
                                      , Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (result == MessageBoxResult.No)
                    return;
                if (_pastasSelecionadas.Count == 1)
                {
                    var pastaExcluir = lbPastas.SelectedItem as PastaFaces;
                    _pastasSelecionadas.Remove(pastaExcluir);
                    SourcePastas.Remove(pastaExcluir);
                    var facePasta = FacesDasPastas.FirstOrDefault(x => x.Nome == pastaExcluir.FullPath);
                    if (facePasta != null)
                        FacesDasPastas.RemoveAt(FacesDasPastas.IndexOf(facePasta));
                }
                else
                {
                    // Both lists are materialized before any removal so the loops do not enumerate
                    // collections they are changing.
                    var pastasExcluir = lbPastas.SelectedItems.OfType<PastaFaces>().ToList();
                    var FacesExcluir = FacesDasPastas.Where(x => pastasExcluir.Any(p => p.FullPath == x.Nome)).ToList();
                    foreach (var pastaExcluir in pastasExcluir)
                    {
                        // Each folder taken from the list box selection is expected to be in
                        // _pastasSelecionadas, since that list mirrors the selection.
                        _pastasSelecionadas.RemoveAt(_pastasSelecionadas.IndexOf(pastaExcluir));
                        SourcePastas.Remove(pastaExcluir);
                    }
                    foreach (var faceExcluir in FacesExcluir)
                    {
                        FacesDasPastas.RemoveAt(FacesDasPastas.IndexOf(faceExcluir));
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// Returns the live collection rather than a copy, so later changes to the control are
        /// visible through it.
        /// </summary>
        internal IEnumerable<ItemFotoFace> GetFaces()
        {
            return FacesDasPastas;
        }

        /// <summary>
        /// Writes every folder in the list box, not only the selected ones, under "Pastas". Each
        /// entry holds NomePasta, FullPath and its files with their processed faces.
        /// </summary>
        internal void PreencherJObjectConfiguracoes(JObject jConfiguracoesFonte)
        {
            var jPastas = new JArray();
            foreach (var item in lbPastas.Items.OfType<PastaFaces>())
            {
                var jPasta = new JObject();
                jPasta["NomePasta"] = item.NomePasta;
                jPasta["FullPath"] = item.FullPath;
                jPasta["ArquivosFaces"] = SerializarArquivosFaces(item.ArquivosFaces);
                jPastas.Add(jPasta);
            }
            jConfiguracoesFonte["Pastas"] = jPastas;
        }

        private JArray SerializarArquivosFaces(List<ArquivoProcessamentoDeFace> arquivosFaces)
        {
            var jArquivos = new JArray();
            foreach (var item in arquivosFaces)
            {
                var jArquivo = new JObject();
                jArquivo["FullName"] = item.FullName;
                jArquivo["FacesProcessadas"] = SerializarListaDeFotoFaces(item.FacesProcessadas);
                jArquivos.Add(jArquivo);
            }
            return jArquivos;
        }

        /// <summary>
        /// Each face is written through its own ToJObject with the argument false.
        /// </summary>
        private JArray SerializarListaDeFotoFaces(List<FotoFace> facesProcessadas)
        {
            var jFaces = new JArray();
            foreach (var item in facesProcessadas)
            {
                jFaces.Add(item.ToJObject(false));
            }
            return jFaces;
        }

        /// <summary>
        /// Rebuilds the folder and face lists from a saved "Pastas" array. Each folder is rescanned
        /// from disk at top level only. Saved faces are copied onto the scanned file with the same
        /// FullName, and all of a file's saved faces are added to the folder's face item and to the
        /// total.
        /// </summary>
        internal void CarregarDadosSalvos(JObject jConfiguracoes)
        {
            // Starts at "0" so the Convert.ToInt32 below always has a number to parse.
            TotalFacesProcessadas = "0";
            SourcePastas.Clear();
            FacesDasPastas.Clear();
            var jPastas = jConfiguracoes["Pastas"] as JArray;
            foreach (var jPasta in jPastas)
            {
                var novaPasta = new PastaFaces(jPasta["FullPath"].ToString(), SearchOption.TopDirectoryOnly);
                var jArquivos = jPasta["ArquivosFaces"] as JArray;
                foreach (var jArquivo in jArquivos)
                {
                    var novoArquivo = new ArquivoProcessamentoDeFace(jArquivo["FullName"].ToString());
                    var jFaces = jArquivo["FacesProcessadas"] as JArray;
                    foreach (var jFace in jFaces)
                    {
                        var novaFace = new FotoFace();
                        novaFace.FromJObject((JObject)jFace);
                        novoArquivo.FacesProcessadas.Add(novaFace);
                    }
                    var arquivoPasta = novaPasta.ArquivosFaces.FirstOrDefault(x => x.FullName == novoArquivo.FullName);
                    // A saved file that is no longer in the scanned folder is not attached to it,
                    // but its faces are still added to the folder's face item and to the total
                    // below.
                    if (arquivoPasta != null)
                        arquivoPasta.FacesProcessadas = novoArquivo.FacesProcessadas;
                    // The first file of a folder creates its face item and adds it to the list.
                    // Later files find the item by FullPath. For example, files with 3 and 2 saved
                    // faces give one item with 5 faces and a total of "5".
                    var (novoRegistro, facePasta) = PrepararItensParaListaDeFacesDoControle(novaPasta);
                    facePasta.ListaFaces.AddRange(novoArquivo.FacesProcessadas);
                    TotalFacesProcessadas = (Convert.ToInt32(TotalFacesProcessadas) + novoArquivo.FacesProcessadas.Count).ToString();
                    if (novoRegistro)
                        FacesDasPastas.Add(facePasta);
                }
                // The folder is added only after all its files are restored, so SourcePastas
                // receives it fully populated.
                SourcePastas.Add(novaPasta);
            }
        }


    }
}
