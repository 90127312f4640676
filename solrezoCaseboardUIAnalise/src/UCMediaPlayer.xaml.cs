/*
 * Plays a video file in a WPF control and scans it for faces, either frame by frame on a timer or
 * on demand. A 100 ms DispatcherTimer keeps the position slider and time labels in step with the
 * meVideo element. During an automatic scan, MPlayer_MediaOpened fills a queue of evenly spaced
 * positions and rewires the same timer to HandlePlayBackTimerTick. Each tick captures a frame off
 * the UI thread with Capture, sends it to ReconhecimentoFacialHelper, and seeks MPlayer to the
 * next queued position. Faces go into FacesEncontradas and into whichever VideoFaces or
 * ItemVideoFaces holder CarregarControleComVideo set. The caller's buttons are toggled as capture
 * starts and ends, and cancelling the shared CancellationTokenSource runs
 * EncerrarControleDeCapturaEmVideo to detach handlers, empty the queue and close MPlayer.
 */
using _solrezo.Caseboard.Entities;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Image = System.Drawing.Image;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCMediaPlayer : UserControl
        {
        #region Atributos

        /// <summary>
        /// Set in meVideo_MediaOpened. A zero value means the length is unknown, and
        /// timerPlayBack_Tick then leaves the slider alone.
        /// </summary>
        TimeSpan Duracao;
        /// <summary>
        /// One timer is shared by slider refresh (timerPlayBack_Tick) and automatic capture
        /// (HandlePlayBackTimerTick). Which handlers are attached decides what a tick does.
        /// </summary>
        private DispatcherTimer timerPlayBack = new DispatcherTimer();
        /// <summary>
        /// A player separate from the meVideo element. Automatic capture seeks this player through
        /// the queued positions and draws its current frame.
        /// </summary>
        public MediaPlayer MPlayer = new MediaPlayer();
        /// <summary>
        /// True while the user drags the position slider, so value changes during the drag do not
        /// seek the video.
        /// </summary>
        bool Arrastando;
        /// <summary>
        /// When true, meVideo_MediaOpened starts a capture as soon as the video opens.
        /// </summary>
        public bool Processando;
        private bool emProcessamento;
        private string CaminhoTemporario = Path.GetTempPath();
        /// <summary>
        /// Positions still to visit in an automatic scan, consumed in order by
        /// SeekToNextThumbnailPosition.
        /// </summary>
        private readonly Queue<TimeSpan> PosicaoParaCaptura = new Queue<TimeSpan>();
        /// <summary>
        /// Paths of the JPEG frames written for face detection. HandlePlayBackTimerTick deletes
        /// them once the scan marks the media finished.
        /// </summary>
        private List<string> ArquivosTemporarios = new List<string>();

        #endregion

        #region Construtores

        public UCMediaPlayer()
        {
            // The dependency property's default value is one collection shared by every instance,
            // so each control assigns its own before the XAML binds to it.
            FacesEncontradas = new ObservableCollection<FotoFaceVideo>();
            InitializeComponent();
        }

        public UCMediaPlayer(FileInfo arquivo, double threshold = 0, bool capturaAutomatica = false, int intervaloCaptura = 0)
        {
            FacesEncontradas = new ObservableCollection<FotoFaceVideo>();
            InitializeComponent();
            Arquivo = arquivo;
            Threshould = threshold;
            CapturaAutomatica = capturaAutomatica;
            IntervaloCaptura = intervaloCaptura;
            CancellationToken = new CancellationTokenSource();
            // Cancel runs this callback on the thread that calls it, so Parar stops the timer and
            // closes MPlayer straight away.
            CancellationToken.Token.Register(() =>
            {
                EncerrarControleDeCapturaEmVideo();
            });

            try
            {

                // Playback ending on the visible element resets the capture state and the caller's
                // buttons.
                meVideo.MediaEnded += MPlayer_MediaEnded;

                meVideo.Source = new Uri(arquivo.FullName, UriKind.Absolute);
                timerPlayBack.Tick += timerPlayBack_Tick;
                // At 100 ms the slider and labels refresh about ten times a second during normal
                // playback.
                timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, 100);


            }
            catch (Exception ex)
            {
                // The error is shown and then rethrown, so the caller still sees a failed
                // construction.
                CbMessageBox.Show(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Runs when meVideo finishes. It stops the timer, drops pending capture positions, closes
        /// MPlayer, clears Processando, and turns the calling window's search buttons back on with
        /// cancel off.
        /// </summary>
        private void MPlayer_MediaEnded(object sender, EventArgs e)
        {
            timerPlayBack.Stop();
            // Detaching the slider refresh stops later ticks from moving the slider after playback
            // has ended.
            timerPlayBack.Tick -= timerPlayBack_Tick;
            if (PosicaoParaCaptura != null && PosicaoParaCaptura.Count != 0)
                PosicaoParaCaptura.Clear();

            if (MPlayer != null && MPlayer.Source != null)
                MPlayer.Close();

            Processando = false;
            if (JanelaChamadora is ReconhecimentoFacial_CarregarVideo)
            {
                var janela = (ReconhecimentoFacial_CarregarVideo)JanelaChamadora;
                janela.btnBuscarFaces.IsEnabled = true;
                janela.btnFacesFrame.IsEnabled = true;
                janela.btnCancelarCaptura.IsEnabled = false;


            }
            else if (JanelaChamadora is UCSelecionarArquivosFaces)
            {
                var janela = (UCSelecionarArquivosFaces)JanelaChamadora;
                janela.btnBuscarFaces.IsEnabled = true;
                janela.btnFacesFrame.IsEnabled = true;
                janela.btnCancelarCaptura.IsEnabled = false;
            }
            else if (JanelaChamadora is UCSelecionarFonteDeDados)
            {
                var janela = (UCSelecionarFonteDeDados)JanelaChamadora;

            }
        }

        /// <summary>
        /// Prepares an automatic scan when MPlayer opens. It silences audio and splits the rest of
        /// the video into IntervaloCaptura-sized slices. The centre of each slice is queued, and
        /// the timer is switched to HandlePlayBackTimerTick at that interval.
        /// </summary>
        private void MPlayer_MediaOpened(object sender, EventArgs e)
        {
            try
            {
                MidiaFinalizada = false;
                MPlayer.ScrubbingEnabled = false;
                // A fresh token source replaces the earlier one, so Parar cancels only the scan
                // that this open started.
                CancellationToken = new CancellationTokenSource();
                CancellationToken.Token.Register(() =>
                {
                    EncerrarControleDeCapturaEmVideo();
                });
                AtualizaLabels();
                if (MPlayer.NaturalDuration != Duration.Automatic || MPlayer.NaturalDuration != Duration.Forever)
                {
                    MPlayer.ScrubbingEnabled = true;
                    AtualizaLabels();
                    if (MPlayer.HasAudio)
                    {
                        MPlayer.Volume = 0;
                    }

                    Posicao = meVideo.Position;
                    // Worked example: a 10000 ms video at position 0 with IntervaloCaptura 2000
                    // gives parte 5, and five positions are queued at 1000, 3000, 5000, 7000 and
                    // 9000 ms.
                    double milissegundosCaptura = MPlayer.NaturalDuration.TimeSpan.TotalMilliseconds - Posicao.TotalMilliseconds;
                    var parte = milissegundosCaptura / IntervaloCaptura;
                    // TotalFrames truncates, but the loop runs while i is below the fractional
                    // parte. A parte of 5.5 therefore queues six positions while TotalFrames is 5.
                    TotalFrames = (int)parte;
                    for (int i = 0; i < parte; i++)
                    {
                        // This places each position at the midpoint of slice i. For 10000 ms and
                        // parte 5.5, i = 0 gives 909 ms and i = 5 gives 11 * 10000 / 11 = 10000
                        // ms, the very end.
                        var posicao = Posicao.TotalMilliseconds + (((2 * i) + 1) * milissegundosCaptura / (2.0 * parte));
                        PosicaoParaCaptura.Enqueue(TimeSpan.FromMilliseconds(posicao));
                    }

                    // The timer interval is now the capture interval in milliseconds, so frames
                    // are taken at that pace rather than every 100 ms.
                    timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, IntervaloCaptura);
                    // Removing before adding keeps a single HandlePlayBackTimerTick subscription
                    // when the media is opened more than once.
                    timerPlayBack.Tick -= HandlePlayBackTimerTick;
                    timerPlayBack.Tick += HandlePlayBackTimerTick;


                    timerPlayBack.Start();
                }
                else
                {
                    MPlayer.Close();
                    timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, IntervaloCaptura);
                    timerPlayBack.Tick += HandlePlayBackTimerTick;
                    timerPlayBack.Start();
                }
                // Disables the caller's search button and enables its cancel button while the scan
                // runs.
                PrepararBotoesCaptura();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Performs one automatic capture step. It pauses the timer, aligns meVideo with MPlayer,
        /// captures on the thread pool, then seeks to the next queued position. When the queue is
        /// exhausted it deletes the temporary frames and hides the caller's progress text.
        /// Otherwise it restarts the timer for the next tick.
        /// </summary>
        private async void HandlePlayBackTimerTick(object sender, EventArgs e)
        {
            try
            {
                // A cancelled scan skips the tick entirely, and nothing is restarted.
                if (CancellationToken != null && CancellationToken.IsCancellationRequested)
                    return;
                timerPlayBack.Tick -= timerPlayBack_Tick;
                // The timer stays stopped during the awaited capture, so a slow face search cannot
                // overlap the next tick.
                timerPlayBack.Stop();

                if (MPlayer == null)
                    return;
                // The visible element is moved to the frame being analysed, and
                // CaptureCurrentFrame's fallback branch reads meVideo's position.
                meVideo.Position = MPlayer.Position;

                AtualizaLabels();

                // Capture runs off the UI thread and marshals the frame grab and list updates back
                // through the dispatcher.
                await Task.Run(() => Capture());

                SeekToNextThumbnailPosition();



                if (MidiaFinalizada)
                {
                    // Deletion failures are reported one by one, and the remaining files are still
                    // attempted.
                    foreach (var item in ArquivosTemporarios)
                    {
                        try
                        {
                            File.Delete(item);
                        }
                        catch (Exception exc)
                        {
                            CbMessageBox.Show(exc.Message);
                        }
                    }

                    if (JanelaChamadora is UCSelecionarArquivosFaces)
                    {
                        var janela = (UCSelecionarArquivosFaces)JanelaChamadora;
                        janela.grdTextoCaptura.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    // Reattaching the slider refresh and restarting lets the next tick continue
                    // the scan.
                    timerPlayBack.Tick += timerPlayBack_Tick;
                    timerPlayBack.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        private void SeekToNextThumbnailPosition()
        {
            // don't take actions if scrubbing is not enabled.
            if (!MPlayer.ScrubbingEnabled)
                return;

            // set position to the next thumnail position
            if (0 < PosicaoParaCaptura.Count)
            {
                MPlayer.Position = PosicaoParaCaptura.Dequeue();
            }
            else
            {
                // MidiaFinalizada tells HandlePlayBackTimerTick to clean up instead of restarting
                // the timer. The caller's buttons are reset for a new search.
                MidiaFinalizada = true;
                timerPlayBack.Stop();


                MPlayer.Close();

                PrepararBotoesEncerrarCaptura();
            }

        }

        /// <summary>
        /// Records the video length for the slider and labels, and starts capture first if a scan
        /// was requested.
        /// </summary>
        private void meVideo_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Processando)
                {
                    IniciarCaptura();

                }
                // NaturalDuration.TimeSpan throws when the media has no known length. The catch
                // then disables the slider and sets a zero duration.
                Duracao = meVideo.NaturalDuration.TimeSpan;
            }
            catch (Exception exc)
            {
                sldPosicao.IsEnabled = false;
                sldPosicao.Value = 0;
                Duracao = new TimeSpan(0);
                CbMessageBox.Show(exc.Message);
            }
        }

        private void meVideo_MediaEnded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The null check guards against running before the XAML text blocks exist.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (tbTamanho != null)
                AtualizaLabels();
        }

        /// <summary>
        /// Reports a face's checkbox change. For a UCSelecionarArquivosFaces caller it updates the
        /// video's selection and the window. For a UCFonteVideos caller it records the face with
        /// its checked state in ItemVideoFaces.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox check = sender as CheckBox;
                var face = check.DataContext as FotoFaceVideo;
                // A checkbox whose DataContext is not a FotoFaceVideo leaves face null, and the
                // resulting exception is shown as an error message.
                var selecionado = check.IsChecked.Value;

                if (JanelaChamadora is UCSelecionarArquivosFaces)
                {
                    VideoFaces.AtualizarSelecaoDeFacesDoVideo(face.FotoFace, selecionado);
                    (JanelaChamadora as UCSelecionarArquivosFaces).AtualizarFacesSelecionadasEmVideo(face.FotoFace, selecionado);
                }
                else if (JanelaChamadora is UCFonteVideos)
                {
                    ItemVideoFaces.Add(face.FotoFace, selecionado);
                }


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        private void ckSelecionarTodos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox ckboxSelecionarTodos = sender as CheckBox;

                var selecionado = ckboxSelecionarTodos.IsChecked.Value;





                // Setting Selecionado on each item applies the select-all checkbox's state to
                // every found face.
                foreach (var item in FacesEncontradas)
                {
                    item.Selecionado = selecionado;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        #endregion

        #region Eventos – MediaPlayBack(para o slider)

        /// <summary>
        /// Seeks when the slider value changes from user input. While dragging it waits for
        /// DragCompleted, so the video does not jump on every pixel of movement.
        /// </summary>
        private void sldPosicao_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (Arrastando)
                    return;

                timerPlayBack.Stop();
                AtualizaPosicao();
                timerPlayBack.Start();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Eventos – Volume

        private void sldVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        #endregion
        #region Eventos – Drag do Slider de Posição

        /// <summary>
        /// During a scan the timer drives capture, so it is stopped only in normal playback.
        /// </summary>
        private void sldPosicao_DragStarted(object sender, DragStartedEventArgs e)
        {
            try
            {
                if (!Processando)
                    timerPlayBack.Stop();
                Arrastando = true;
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #region Métodos Públicos

        /// <summary>
        /// Cancelling the token runs the registered EncerrarControleDeCapturaEmVideo callback.
        /// Exceptions thrown by that callback come back from Cancel and are shown here.
        /// </summary>
        public void Parar()
        {
            try
            {
                if (CancellationToken != null)
                    CancellationToken.Cancel();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Clearing the source unloads the video from the visible element after the faces are
        /// removed.
        /// </summary>
        public void LimparComponente()
        {
            LimparFaces();
            meVideo.Source = null;
        }

        public void LimparFaces()
        {
            FacesEncontradas.Clear();
            if (VideoFaces != null)
                VideoFaces.LimparFacesDeVideo();
        }
        #endregion
        #region Métodos Privados

        /// <summary>
        /// Detaches both timer handlers and stops the timer so no further tick runs. Clearing
        /// CapturaAutomatica sends later frame grabs down CaptureCurrentFrame's separate-player
        /// branch.
        /// </summary>
        private void EncerrarControleDeCapturaEmVideo()
        {
            timerPlayBack.Tick -= HandlePlayBackTimerTick;

            timerPlayBack.Tick -= timerPlayBack_Tick;
            timerPlayBack.Stop();

            CapturaAutomatica = false;

            PosicaoParaCaptura.Clear();
            if (MPlayer.Source != null)
                MPlayer.Close();
        }

        /// <summary>
        /// Seeks once to where the drag ended, then resumes slider refresh unless a scan owns the
        /// timer.
        /// </summary>
        private void sldPosicao_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                Arrastando = false;
                AtualizaPosicao();
                if (!Processando)
                    timerPlayBack.Start();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves the slider to the fraction of the video played, scaled by 1000. For example, 30000
        /// ms of 120000 ms gives 0.25 and a slider value of 250.
        /// </summary>
        private void timerPlayBack_Tick(object sender, EventArgs e)
        {
            try
            {
                if (CancellationToken != null && CancellationToken.IsCancellationRequested)
                    return;
                if (Duracao.Ticks == 0)
                    return;

                float currentSeconds = (float)meVideo.Position.TotalMilliseconds;
                float totalSeconds = (float)Duracao.TotalMilliseconds;
                float positionInFile = currentSeconds / totalSeconds;


                // Unhooking ValueChanged keeps this programmatic update from triggering
                // AtualizaPosicao. That method would seek back to a whole second and make playback
                // stutter.
                sldPosicao.ValueChanged -= sldPosicao_ValueChanged;
                sldPosicao.Value = positionInFile * 1000.0f;
                sldPosicao.ValueChanged += sldPosicao_ValueChanged;
                AtualizaLabels();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        #endregion 

        #region Eventos – Botões

        private void btnMudo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (meVideo.IsMuted == false)
                {
                    meVideo.IsMuted = true;
                    btnMudo.Content = new PackIcon { Kind = PackIconKind.VolumeMute };
                }
                else
                {
                    meVideo.IsMuted = false;
                    btnMudo.Content = new PackIcon { Kind = PackIconKind.VolumeHigh };

                }

            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Starts playback together with slider refresh and swaps the play button for pause.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                meVideo.Play();
                timerPlayBack.Start();
                btnPlay.Visibility = Visibility.Hidden;
                btnPause.Visibility = Visibility.Visible;
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                meVideo.Pause();
                timerPlayBack.Stop();
                btnPlay.Visibility = Visibility.Visible;
                btnPause.Visibility = Visibility.Hidden;
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        #endregion

        #region PublicProperties

        /// <summary>
        /// A dependency property so XAML can bind to the list of found faces.
        /// </summary>
        public ObservableCollection<FotoFaceVideo> FacesEncontradas
        {
            get { return (ObservableCollection<FotoFaceVideo>)GetValue(FacesEncontradasProperty); }
            set { SetValue(FacesEncontradasProperty, value); }
        }



        /// <summary>
        /// Replaced on each MPlayer open. Parar and the tick handlers read whichever source is
        /// current.
        /// </summary>
        private CancellationTokenSource CancellationToken { get; set; }
        public FileInfo Arquivo { get; set; }

        /// <summary>
        /// Rotation in degrees applied to captured frames. Only 90, 180 and 270 rotate, and any
        /// other value leaves the frame as drawn.
        /// </summary>
        public int AnguloImagem { get; set; }

        private VideoReconhecimentoFacial VideoFaces { get; set; }


        private ItemFotoFaceVideo ItemVideoFaces { get; set; }

        public int IntervaloCaptura { get; set; }

        /// <summary>
        /// Given as a percentage. It is divided by 100 and negated before it reaches
        /// GetFacesDaImagem, so 80 becomes -0.8.
        /// </summary>
        public double Threshould { get; set; }
        public bool CapturaAutomatica { get; set; }

        public bool SelecionarTodos
        {
            get { return (bool)GetValue(SelecionarTodosProperty); }
            set { SetValue(SelecionarTodosProperty, value); }
        }

        static readonly DependencyProperty FacesEncontradasProperty =
      DependencyProperty.Register("FacesEncontradas", typeof(ObservableCollection<FotoFaceVideo>), typeof(UCMediaPlayer), new PropertyMetadata(new ObservableCollection<FotoFaceVideo>()));

        public TimeSpan Posicao { get; private set; }
        public int TotaldeFrames { get; private set; }
        public int TotalFrames { get; private set; }

        public bool MidiaFinalizada { get; set; }

        /// <summary>
        /// The window or control that hosts this player. Its concrete type decides which buttons
        /// and lists are updated.
        /// </summary>
        public object JanelaChamadora { get; set; }

        static readonly DependencyProperty SelecionarTodosProperty =
      DependencyProperty.Register("SelecionarTodos", typeof(bool), typeof(UCMediaPlayer));
        #endregion

        /// <summary>
        /// Performs the MPlayer setup that MPlayer_MediaOpened does: no scrubbing, silenced audio,
        /// and the start position recorded in Posicao. It does not build the capture queue.
        /// </summary>
        public void IniciarCaptura()
        {
            MidiaFinalizada = false;
            MPlayer.ScrubbingEnabled = false;
            AtualizaLabels();
            if (MPlayer.NaturalDuration != Duration.Automatic || MPlayer.NaturalDuration != Duration.Forever)
            {
                MPlayer.ScrubbingEnabled = true;
                AtualizaLabels();
                if (MPlayer.HasAudio)
                {
                    MPlayer.Volume = 0;
                }

                Posicao = MPlayer.Position;
            }
            else
            {
                MPlayer.Close();
                timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, IntervaloCaptura);
                timerPlayBack.Tick += HandlePlayBackTimerTick;
                timerPlayBack.Start();
            }
            PrepararBotoesCaptura();
        }

        /// <summary>
        /// Captures one frame on the calling background thread and saves it as a uniquely named
        /// JPEG in the temp folder. It then runs face detection on that file and adds each face on
        /// the UI thread, stamped with MPlayer's position as mm:ss.
        /// </summary>
        private void Capture()
        {
            Image frameAtualDaMidia;

            try
            {
                timerPlayBack.Stop();
                timerPlayBack.Tick -= timerPlayBack_Tick;

                frameAtualDaMidia = null;
                // Frame rendering touches WPF objects, so it runs synchronously on the UI thread
                // and the result comes back through the captured local.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    frameAtualDaMidia = CaptureCurrentFrame();
                }));

                if (frameAtualDaMidia == null)
                {
                    return;
                }

                string caminho = $"{Path.GetTempPath()}{Guid.NewGuid()}.jpg";
                var arquivoVideo = new FileInfo(caminho);
                // The path is registered before saving so the file is still deleted at the end
                // even if the save fails partway.
                ArquivosTemporarios.Add(arquivoVideo.FullName);
                frameAtualDaMidia.Save(arquivoVideo.FullName, System.Drawing.Imaging.ImageFormat.Jpeg);

                var faces = ReconhecimentoFacialHelper.GetFacesDaImagem(arquivoVideo, Threshould / 100 * -1, false);


                foreach (var face in faces)
                {
                    // FacesEncontradas and the bound holders belong to the UI thread, so each face
                    // is added through the dispatcher.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var faceComInfoVideo = new FotoFaceVideo(face, MPlayer.Position.ToString(@"mm\:ss"), true);
                        FacesEncontradas.Add(faceComInfoVideo);

                        // A face goes to VideoFaces when one was loaded and otherwise to
                        // ItemVideoFaces, never to both.
                        if (VideoFaces != null)
                        {
                            VideoFaces.Add(face);
                            VideoFaces.FacesEncontradas.Add(faceComInfoVideo);
                        }
                        else if (ItemVideoFaces != null)
                        {
                            ItemVideoFaces.Add(face, true);
                            ItemVideoFaces.FacesVideoEncontradas.Add(faceComInfoVideo);
                        }
                    }));
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }


        }

        /// <summary>
        /// Toggles a captured face's selection and shows it as a lime-green border or a transparent
        /// one.
        /// </summary>
        private void FaceVideo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                var uc = (UCFaceCapturada_Video)sender;

                if (uc.Selecionado)
                {
                    uc.brd.BorderBrush = Brushes.Transparent;
                    uc.Selecionado = false;
                }
                else
                {
                    uc.brd.BorderBrush = Brushes.LimeGreen;
                    uc.Selecionado = true;
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Returns the current video frame as a System.Drawing image, or null if anything fails.
        /// During an automatic scan it draws MPlayer after a short play-pause. Otherwise it opens a
        /// second player on Arquivo at meVideo's position. The render uses the natural video size
        /// at 96 DPI.
        /// </summary>
        private Image CaptureCurrentFrame()
        {
            var renderSize = new Size(96, 96);
            int width = 0, height = 0;
            bool scrubbingEnabled = false;
            bool capturaAutomatica = false;
            // MPlayer's properties and CapturaAutomatica are read on the UI thread. When the
            // caller is already on that thread, Invoke runs the lambda inline.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                height = MPlayer.NaturalVideoHeight;
                width = MPlayer.NaturalVideoWidth;
                scrubbingEnabled = MPlayer.ScrubbingEnabled;
                capturaAutomatica = CapturaAutomatica;
            }));

            try
            {
                if (scrubbingEnabled && capturaAutomatica)
                {
                    // Playing for 200 ms and pausing gives the player time to present the frame at
                    // the seek position before it is drawn.
                    meVideo.Play();
                    Thread.Sleep(200);
                    meVideo.Pause();


                    var drawingVisual = new DrawingVisual();
                    var drawingRectangle = new Rect(0, 0, width, height);
                    uint[] pixels = new uint[width * height];

                    var bitmapRenderer = new RenderTargetBitmap(
                        width, height, renderSize.Width,
                        renderSize.Height, PixelFormats.Pbgra32);

                    using (var drawingContext = drawingVisual.RenderOpen())
                    {
                        drawingContext.DrawVideo(MPlayer, drawingRectangle);
                    }
                    bitmapRenderer.Render(drawingVisual);
                    // The stride is width * 4 because Pbgra32 uses four bytes per pixel.
                    bitmapRenderer.CopyPixels(pixels, width * 4, 0);
                    var fileStream = new MemoryStream();
                    var bitmapEncoder = new BmpBitmapEncoder();
                    bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapRenderer));
                    // The rendered bitmap is encoded as BMP into memory so System.Drawing can load
                    // it as an Image for saving as JPEG.
                    bitmapEncoder.Save(fileStream);
                    Image image = System.Drawing.Image.FromStream(fileStream);
                    switch (AnguloImagem)
                    {
                        case 90:
                            image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                            break;
                        case 180:
                            image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                            break;
                        case 270:
                            image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                            break;
                    }
                    return image;
                }
                else
                {

                    // This branch opens its own player at the visible element's position and reads
                    // the frame size from that player, which leaves MPlayer untouched.
                    var position = meVideo.Position;

                    var novoMediaPlayer = new MediaPlayer();
                    novoMediaPlayer.Open(new Uri(Arquivo.FullName, UriKind.Absolute));
                    novoMediaPlayer.Position = meVideo.Position;


                    novoMediaPlayer.Play();
                    Thread.Sleep(200);
                    novoMediaPlayer.Stop();

                    width = novoMediaPlayer.NaturalVideoWidth;
                    height = novoMediaPlayer.NaturalVideoHeight;


                    var drawingVisual = new DrawingVisual();
                    var drawingRectangle = new Rect(0, 0, width, height);
                    uint[] pixels = new uint[width * height];
                    var bitmapRenderer = new RenderTargetBitmap(
                        width, height, renderSize.Width,
                        renderSize.Height, PixelFormats.Pbgra32);

                    using (var drawingContext = drawingVisual.RenderOpen())
                    {
                        drawingContext.DrawVideo(novoMediaPlayer, drawingRectangle);
                    }
                    bitmapRenderer.Render(drawingVisual);
                    bitmapRenderer.CopyPixels(pixels, width * 4, 0);
                    var fileStream = new MemoryStream();
                    var bitmapEncoder = new BmpBitmapEncoder();
                    bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapRenderer));
                    bitmapEncoder.Save(fileStream);
                    Image image = System.Drawing.Image.FromStream(fileStream);
                    novoMediaPlayer = null;
                    switch (AnguloImagem)
                    {
                        case 90:
                            image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                            break;
                        case 180:
                            image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                            break;
                        case 270:
                            image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                            break;
                    }
                    return image;
                }
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Captures the frame currently shown, on the calling thread. Turning off scrubbing and
        /// CapturaAutomatica forces the separate-player branch. Faces go only to FacesEncontradas,
        /// not to VideoFaces or ItemVideoFaces.
        /// </summary>
        public void CapturaFrame()
        {
            MPlayer.ScrubbingEnabled = false;
            CapturaAutomatica = false;
            var frameAtual = CaptureCurrentFrame();

            if (frameAtual == null)
            {
                return;
            }

            // GetTempFileName creates an empty temp file, which the JPEG save then overwrites.
            var arquivoVideo = new FileInfo(Path.GetTempFileName());
            ArquivosTemporarios.Add(arquivoVideo.FullName);
            frameAtual.Save(arquivoVideo.FullName, System.Drawing.Imaging.ImageFormat.Jpeg);

            var faces = ReconhecimentoFacialHelper.GetFacesDaImagem(arquivoVideo, Threshould / 100 * -1, false);

            foreach (var item in faces)
            {
                var faceComInfoVideo = new FotoFaceVideo(item, MPlayer.Position.ToString(@"mm\:ss"), true);
                FacesEncontradas.Add(faceComInfoVideo);

            }

        }

        /// <summary>
        /// Used while a scan runs: search is disabled and cancel enabled on a
        /// UCSelecionarArquivosFaces or UCFonteVideos caller. Other caller types are left
        /// unchanged.
        /// </summary>
        public void PrepararBotoesCaptura()
        {
            if (JanelaChamadora is UCSelecionarArquivosFaces)
            {
                var janela = (UCSelecionarArquivosFaces)JanelaChamadora;
                janela.btnBuscarFaces.IsEnabled = false;
                janela.btnCancelarCaptura.IsEnabled = true;
            }
            else if (JanelaChamadora is UCFonteVideos)
            {
                var janela = (UCFonteVideos)JanelaChamadora;
                janela.btnBuscarFaces.IsEnabled = false;
                janela.btnCancelarCaptura.IsEnabled = true;
            }
        }

        /// <summary>
        /// Reverses PrepararBotoesCaptura once a scan finishes, for the same two caller types.
        /// </summary>
        public void PrepararBotoesEncerrarCaptura()
        {
            if (JanelaChamadora is UCSelecionarArquivosFaces)
            {
                var janela = (UCSelecionarArquivosFaces)JanelaChamadora;
                janela.btnBuscarFaces.IsEnabled = true;
                janela.btnCancelarCaptura.IsEnabled = false;
            }
            else if (JanelaChamadora is UCFonteVideos)
            {
                var janela = (UCFonteVideos)JanelaChamadora;
                janela.btnBuscarFaces.IsEnabled = true;
                janela.btnCancelarCaptura.IsEnabled = false;
            }
        }

        /// <summary>
        /// Binds the player to its host and hooks MPlayer, meVideo and the slider timer. Only the
        /// first call does this, so handlers are never attached twice.
        /// </summary>
        internal void CarregarControle(object controleChamador)
        {
            if (JanelaChamadora != null)
                return;
            JanelaChamadora = controleChamador;

            MPlayer.MediaOpened += MPlayer_MediaOpened;
            meVideo.MediaEnded += MPlayer_MediaEnded;
            timerPlayBack.Tick += timerPlayBack_Tick;
            timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, 100);
        }

        /// <summary>
        /// Loads a video from a VideoReconhecimentoFacial or an ItemFotoFaceVideo. The argument
        /// must be one of these, because its FileInfo is read straight away. Faces found earlier
        /// for that video are copied into the displayed list.
        /// </summary>
        internal void CarregarControleComVideo(object videoFaces, double threshold = 0, bool capturaAutomatica = false, int intervaloCaptura = 0)
        {
            if (videoFaces is VideoReconhecimentoFacial)
                VideoFaces = videoFaces as VideoReconhecimentoFacial;
            else
                ItemVideoFaces = videoFaces as ItemFotoFaceVideo;
            FileInfo arquivoExibir = VideoFaces == null ? ItemVideoFaces.FileInfo : VideoFaces.FileInfo;
            // Processando is cleared, so opening this video only displays it and does not start a
            // scan.
            Processando = false;
            Arquivo = arquivoExibir;
            Threshould = threshold;
            CapturaAutomatica = capturaAutomatica;
            IntervaloCaptura = intervaloCaptura;
            meVideo.Source = new Uri(Arquivo.FullName, UriKind.Absolute);
            FacesEncontradas.Clear();

            if (VideoFaces != null)
            {
                foreach (var item in VideoFaces.FacesEncontradas)
                {
                    FacesEncontradas.Add(item);
                }
            }
            else
            {
                foreach (var item in ItemVideoFaces.FacesVideoEncontradas)
                {
                    FacesEncontradas.Add(item);
                }
            }
        }

        /// <summary>
        /// Converts the slider value to a whole-second position. Value 500 of maximum 1000 on a
        /// 90000 ms video gives 45000 ms and 45 s, and 45999 ms would also become 45 s.
        /// </summary>
        private void AtualizaPosicao()
        {
            int novaPosicao = (int)(sldPosicao.Value / sldPosicao.Maximum * Duracao.TotalMilliseconds) / 1000;

            var tempoEmSegundosAux = new TimeSpan(0, 0, 0, novaPosicao);
            this.meVideo.Position = tempoEmSegundosAux;
            AtualizaLabels();
        }

        /// <summary>
        /// Shows the position and length as hh:mm:ss and advances the searching-for-faces ellipsis
        /// on a UCSelecionarArquivosFaces caller.
        /// </summary>
        private void AtualizaLabels()
        {
            tbPosicao.Text = meVideo.Position.ToString(@"hh\:mm\:ss");
            tbTamanho.Text = Duracao.ToString(@"hh\:mm\:ss");

            if (JanelaChamadora is UCSelecionarArquivosFaces)
            {
                var janela = (UCSelecionarArquivosFaces)JanelaChamadora;
                janela.AtualizarReticenciasBuscandoFaces();
            }
        }
    }
}
