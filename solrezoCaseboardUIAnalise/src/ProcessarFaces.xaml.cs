#region Class Description
/*####################################################################################################################
File Name:        ProcessarFaces.xaml.cs

Purpose and Scope:
Essa classe é responsável pela inicialização do reconhecimento de pessoas a partir das fotos
existentes no celular

#####################################################################################################################*/
#endregion Class Description

#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.IO;
using System.ComponentModel;
using _solrezo.Languages;
using _solrezo.UTILS;
#endregion Using Directives

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna da janela de extrair faces de um arquivo
    /// </summary>
    public partial class ProcessarFaces : ChromelessWindow
    {
        private readonly BackgroundWorker Worker = new BackgroundWorker();
        private List<Aba> abas = new List<Aba>();
        public List<FileInfo> ListaArquivosFiltrados { get; set; } = new List<FileInfo>();
        public List<ArquivoFaces> FacesDosArquivos { get; set; } = new List<ArquivoFaces>();
        int TotalDeArquivos = 0;

        #region Construtor e métodos locais

        public ProcessarFaces(List<Dispositivo> dispositivos)
        {
            InitializeComponent();

            TituloJanela = Lang.Label("Processar_Faces");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            CorJanela = System.Windows.Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            Background = CorJanela;

            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
            Worker.WorkerSupportsCancellation = true;

            CarregarListaDispositivos(dispositivos);
        }

        /// <summary>
        /// Método para carregar a lista de dispositivos que vai ser mostrada na janela
        /// </summary>
        /// <param name="dispositivos"></param>
        private void CarregarListaDispositivos(List<Dispositivo> dispositivos)
        {
            foreach (var dispositivo in dispositivos)
            {
                spDispositivos.Children.Add(new UCCheckBoxDispositivo(dispositivo, checkBox_Checked));
            }
        }

        /// <summary>
        /// Método para organizar a lista de arquivos de acordo com as opções selecionadas na interface
        /// </summary>
        private void PrepararListaDeArquivos()
        {
            if (spDispositivos == null || cbIgnorarFormatoThumb == null || cbIgnorarNomeArquivoThumb == null || cbMenoresQue == null)
                return;

            ListaArquivosFiltrados = new List<FileInfo>();

            var dispositivosSelecionados = spDispositivos.Children.OfType<UCCheckBoxDispositivo>().Where(dis => dis.cbDispositivo.IsChecked == true);

            foreach (var item in dispositivosSelecionados)
            {
                ListaArquivosFiltrados = ListaArquivosFiltrados.Union(ExploradorCelularesHelper.GetListaArquivosImagem(item.DispositivoCelular.ListaArquivos)).ToList();
            }

            if (cbIgnorarFormatoThumb.IsChecked == true)
            {
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Extension.ToLower() != ".thumb").ToList();
            }

            if (cbIgnorarNomeArquivoThumb.IsChecked == true)
            {
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => !lis.Name.Replace(lis.Extension, "").ToLower().Contains("thumb")).ToList();
            }

            if (cbMenoresQue.IsChecked == true && !string.IsNullOrEmpty(tbTamanhoMenor.Text))
            {
                double tamanhoMinimo = Convert.ToDouble(tbTamanhoMenor.Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture) * 1024 * 1024;
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(lis => lis.Length > tamanhoMinimo).ToList();
            }

            string[] formatosValidos = new[] { ".jpg", ".jpeg", ".bmp", ".png" };

            txtQuantidadeArquivos.Text = ListaArquivosFiltrados.Where(arq => formatosValidos.Any(x => x == arq.Extension.ToLower())).Count().ToString();
        }
        #endregion Construtor e métodos locais

        #region Propriedades
        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        CancellationTokenSource CancellationToken { get; set; } = null;
        public bool AlteracaoPendente { get; set; }
        public double Threshold { get; set; }
        #endregion Propriedades

        #region Eventos

        /// <summary>
        /// Evento disparado quando o usuário marca um checkbox para aplicar a separação de arquivos
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((sender as System.Windows.Controls.CheckBox).Name == "cbMenoresQue")
                {
                    tbTamanhoMenor.IsReadOnly = !(cbMenoresQue.IsChecked == true);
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

        /// <summary>
        /// Impede que o usuário digite espaços na caixa de texto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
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

        /// <summary>
        /// Impede que o usuário digite letras na caixa de texto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (e.Text == "." || e.Text == ",")
                {
                    if ((sender as TextBox).Text.Contains(".") || (sender as TextBox).Text.Contains(","))
                    {
                        e.Handled = true;
                        return;
                    }
                }

                var regex = new System.Text.RegularExpressions.Regex("^[^0-9.,]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Evento disparado quando o texto do tamanho de arquivo é alterado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbTamanhoMenor_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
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
        /// Evento disparado quando o usuário clica no botão 'Processar'. Inicia o processamento da análise de faces
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnProcessar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new WaitCursor(TipoCursor.PesquisaFace);

                if (cbMenoresQue.IsChecked == true && string.IsNullOrEmpty(tbTamanhoMenor.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_tamanho_minimo_para_os_arquivos"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                string[] formatosValidos = new[] { ".jpg", ".jpeg", ".bmp", ".png" };
                ListaArquivosFiltrados = ListaArquivosFiltrados.Where(arq => formatosValidos.Contains(arq.Extension.ToLower())).ToList();
                TotalDeArquivos = ListaArquivosFiltrados.Count;
                FacesDosArquivos.Clear();

                ucProgressBar.SetLabel(Lang.Message("Processando_Faces_(p0_de_p1)", 0, TotalDeArquivos));
                ucProgressBar.Visibility = Visibility.Visible;
                ucProgressBar.progressBar.Maximum = TotalDeArquivos;
                ucProgressBar.progressBar.Progress = 0;
                btnProcessar.Visibility = Visibility.Hidden;
                btnCancelar.Visibility = Visibility.Visible;

                CancellationToken = new System.Threading.CancellationTokenSource();
                var token = CancellationToken.Token;

                int count = 1;
                ReconhecimentoFacialHelper.Inicializar();

                await Task.Run(() =>
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    var opcoes = new ParallelOptions
                    {
                        MaxDegreeOfParallelism = Convert.ToInt32(Math.Ceiling(Environment.ProcessorCount * 0.75 * 2)),
                        CancellationToken = token
                    };

                    Parallel.For(0, TotalDeArquivos, opcoes, (item, loopState) =>
                    {
                        if (CancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        token.ThrowIfCancellationRequested();

                        ProcessarFace(ListaArquivosFiltrados[item], loopState, token);


                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ucProgressBar.SetLabel(Lang.Message("Processando_Faces_(p0_de_p1)", count, TotalDeArquivos));
                            ucProgressBar.Next();
                            count++;
                        });
                    });
                }, token);

                if (!CancellationToken.IsCancellationRequested)
                {
                    MostrarResultadoDeProcessamento();
                }
                else
                {
                    CancelarProcessamento();
                }

                CancellationToken = null;
            }
            catch (OperationCanceledException)
            {
                CancellationToken = null;
                CancelarProcessamento();
            }
            catch (Exception ex)
            {
                btnProcessar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Hidden;
                Mouse.OverrideCursor = Cursors.Arrow;
                ucProgressBar.Visibility = Visibility.Hidden;
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Métido pra processar uma imagem e adicionar as faces encontradas na lista de faces processadas
        /// </summary>
        /// <param name="arquivo">Arquivo da imagem a ser processada</param>
        /// <param name="loopState">Loop da parallel que está processando a imagem</param>
        /// <param name="token">Token que indica se o processamento foi cancelado</param>
        private void ProcessarFace(FileInfo arquivo, ParallelLoopState loopState, CancellationToken token)
        {
            if (CancellationToken.IsCancellationRequested)
            {
                loopState.Stop();
                return;
            }

            List<FotoFace> faces = null;
            token.ThrowIfCancellationRequested();

            try
            {
                using (System.Drawing.Image img = System.Drawing.Image.FromFile(arquivo.FullName))
                {
                    ReconhecimentoFacialHelper.GetFacesDaImagem(ImagemHelper.imagemParaByteArray(img), out faces, token, 0);
                }
            }
            catch (Exception)
            {

            }

            if (faces == null)
            {
                return;
            }

            if (faces.Any())
            {
                lock (FacesDosArquivos)
                {
                    FacesDosArquivos.Add(new ArquivoFaces()
                    {
                        Arquivo = arquivo,
                        Faces = faces
                    });
                }
                faces = null;
                arquivo = null;
            }

            GC.Collect();
        }

        /// <summary>
        /// Evento disparado quando o usuáro clica em cancelar um processo que já estava em andamento
        /// </summary>
        private void CancelarProcessamento()
        {
            MostrarResultadoDeProcessamento();
        }

        /// <summary>
        /// Método para mostrar a mensagem indicando o resultado do processamento de faces.
        /// </summary>
        private void MostrarResultadoDeProcessamento()
        {
            btnProcessar.Visibility = Visibility.Visible;
            btnCancelar.Visibility = Visibility.Hidden;
            ucProgressBar.Visibility = Visibility.Hidden;
            Mouse.OverrideCursor = Cursors.Arrow;

            var msg = Lang.Label("Total_de_arquivos_analisados_DP") + " " + ListaArquivosFiltrados.Count.ToString() + "\n";
            msg = msg + Lang.Label("Total_de_arquivos_com_faces_DP") + " " + FacesDosArquivos.Count.ToString() + "\n";
            msg = msg + Lang.Label("Total_de_faces_encontradas_DP") + " " + FacesDosArquivos.Sum(face => face.Faces.Count).ToString();
            AlteracaoPendente = true;
            CbMessageBox.Show(msg, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);

            ReconhecimentoFacialHelper.Encerrar();
        }

        /// <summary>
        /// Evento disparado quando o usuário clica em cancelar o processamento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CancellationToken.Cancel();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Evento executado quando o processamento é iniciado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {

        }

        /// <summary>
        /// Evento de report de progresso do processamento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage > 0)
            {
                ucProgressBar.SetLabel(Lang.Message("Processando_Faces_(p0_de_p1)", e.ProgressPercentage, TotalDeArquivos));
                ucProgressBar.Next();
            }
        }

        /// <summary>
        /// Evento que informa que o processamento foi interrompido
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                btnProcessar.Visibility = Visibility.Visible;
                btnCancelar.Visibility = Visibility.Hidden;
                ucProgressBar.Visibility = Visibility.Hidden;
                Mouse.OverrideCursor = Cursors.Arrow;

                var msg = Lang.Label("Total_de_arquivos_analisados_DP") + " " + ListaArquivosFiltrados.Count.ToString() + "\n";
                msg = msg + Lang.Label("Total_de_arquivos_com_faces_DP") + " " + FacesDosArquivos.Count.ToString() + "\n";
                msg = msg + Lang.Label("Total_de_faces_encontradas_DP") + " " + FacesDosArquivos.Sum(face => face.Faces.Count).ToString();
                AlteracaoPendente = true;
                CbMessageBox.Show(msg, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Evento disparado quando a janela é carregada
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UCRibbonAreaAbas ribbonAbas = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource
            };

            borderTopo.Child = ribbonAbas;
            ribbonAbas.gridRibbon.Visibility = Visibility.Hidden;
            ribbonAbas.gridAbas.Visibility = Visibility.Hidden;
            ribbonAbas.gridIcone.Height = 40;
            ribbonAbas.ImgBackground.Width = 400;

            ucProgressBar.progressBar.IsIndeterminate = false;
            ucProgressBar.progressBar.Progress = 0;
            ucProgressBar.SetLabel(Lang.Message("Processando_Faces_(p0_de_p1)", 0, TotalDeArquivos));

            PrepararListaDeArquivos();
        }

        /// <summary>
        /// Evento disparado antes da janela ser fechada. Finaliza todos os processamentos e clear nos objetos para liberar memória.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (Worker.IsBusy) { Worker.CancelAsync(); }
                spDispositivos = null;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion Eventos
    }
}
