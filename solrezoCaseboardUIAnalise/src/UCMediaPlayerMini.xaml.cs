/*
 * Plays a video file in a small player and samples frames from it, runs face detection on each
 * sampled frame and compares every detected face with a list of reference faces. Each match is
 * added to that reference's panel in the calling window, and the panel is kept sorted by
 * similarity. A second MediaPlayer (MPlayer) does the sampling, while the visible meVideo element
 * drives playback, labels and the position slider. One DispatcherTimer serves both sides: on
 * MPlayer's MediaOpened a queue of capture positions is built, and each tick captures, seeks to
 * the next position and restarts the timer until the queue is empty. JanelaChamadora must be set
 * to the calling window before capture starts, because it is cast and searched for panels and
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
	/// <summary>
	/// Interação lógica para UCMediaPlayerMini.xam
	/// </summary>
	public partial class UCMediaPlayerMini : UserControl
	{
		#region PROPRIEDADES
		/// <summary>
		/// Arquivo/Mídia a ser reproduzida
		/// </summary>
		public FileInfo Arquivo { get; set; }
		/// <summary>
		/// Ângulo para rotação da imagem antes de realizar o reconhecimento facial
		/// </summary>
		public int AnguloImagem { get; set; }
		/// <summary>
		/// Intervalo de Captura de Frames
		/// </summary>
		public int IntervaloCaptura { get; set; }
		/// <summary>
		/// Threshold para reconhecimento de faces
		/// </summary>
		public double Threshould { get; set; }
		/// <summary>
		/// Flag que indica se a captura deve ser realizada de forma automática por todo o vídeo ou manual
		/// </summary>
		public bool CapturaAutomatica { get; set; }
		/// <summary>
		/// TimeSpan com a posição atual do vídeo/media
		/// </summary>
		public TimeSpan Posicao { get; private set; }
		/// <summary>
		/// Valor do total de frames que o vídeo irá capturar
		/// </summary>
		public int TotaldeFrames { get; private set; }
		/// <summary>
		/// Flag que define quando o a reprodução do vídeo/media finalizou
		/// </summary>
		public bool MidiaFinalizada { get; set; }
		/// <summary>
		/// Janela pai que chamou o caminho do vídeo
		/// </summary>
		public object JanelaChamadora { get; set; }
		#endregion
		#region Atributos
		/// <summary>
		/// Drives the slider/label refresh and, once a capture handler is attached, the
		/// frame-sampling loop as well.
		/// </summary>
		private DispatcherTimer timerPlayBack = new DispatcherTimer();
		/// <summary>
		/// Not opened by this class; only its MediaOpened event starts the sampling schedule.
		/// </summary>
		public MediaPlayer MPlayer = new MediaPlayer();
		private string CaminhoTemporario = Path.GetTempPath();
		/// <summary>
		/// Times still to be sampled, consumed front to back by SeekToNextThumbnailPosition.
		/// </summary>
		private readonly Queue<System.TimeSpan> PosicaoParaCaptura = new Queue<System.TimeSpan>();
		public List<UCFotofaceIdentificado> FacesComparar { get; set; } = new List<UCFotofaceIdentificado>();
		private TimeSpan Duracao;
		/// <summary>
		/// True while the user drags the position slider, so value changes made during the drag do
		/// not seek.
		/// </summary>
		private bool Arrastando;
		public bool Processando;
		private bool emProcessamento;
		public int TotalFrames { get; private set; }
		/// <summary>
		/// Paths of the JPEG frames written during capture; they are deleted when sampling
		/// finishes.
		/// </summary>
		private List<string> ArquivosTemporarios = new();
		#endregion

		public UCMediaPlayerMini(FileInfo arquivo, double threshold = 0.0,
			bool capturaAutomatica = false, int intervaloCaptura = 0)
		{
			InitializeComponent();
			Arquivo = arquivo;
			Threshould = threshold;
			CapturaAutomatica = capturaAutomatica;
			IntervaloCaptura = intervaloCaptura;
			try
			{
				// Handlers are attached before meVideo.Source is set, and the timer's first
				// handler only refreshes the slider and labels.
				MPlayer.MediaOpened += MPlayer_MediaOpened;
				MPlayer.MediaEnded += MPlayer_MediaEnded;
				meVideo.Source = new System.Uri(Arquivo.FullName, UriKind.Absolute);
				timerPlayBack.Tick += new EventHandler(timerPlayBack_Tick);
				timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, 100);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
				throw;
			}

		}

		private void MPlayer_MediaEnded(object sender, EventArgs e)
		{
			timerPlayBack.Stop();
			// Emptying the queue keeps a later tick from seeking into media that is being closed.
			if (PosicaoParaCaptura != null && PosicaoParaCaptura.Count > 0)
				PosicaoParaCaptura.Clear();
			if (MPlayer != null && MPlayer.Source != null)
			{
				MPlayer.Close();
			}
		}

		private void MPlayer_MediaOpened(object sender, EventArgs e)
		{
			MidiaFinalizada = false;
			MPlayer.ScrubbingEnabled = false;
			// Read before the duration check below; a file whose duration is unknown leaves it at
			// zero.
			Duracao = MPlayer.NaturalDuration.HasTimeSpan ? MPlayer.NaturalDuration.TimeSpan : TimeSpan.Zero;
			btnPlay.IsEnabled = false;
			btnPause.IsEnabled = false;
			AtualizaLabels();
			// The cast throws if JanelaChamadora is not of this window type, so this runs before
			// any sampling is set up.
			var janela = (ReconhecimentoFacialMain)JanelaChamadora;
			// Joined with &&, this test is true only for a known, bounded duration; otherwise
			// the else branch is taken.
			if (MPlayer.NaturalDuration != Duration.Automatic
				&& MPlayer.NaturalDuration != Duration.Forever)
			{
				// Scrubbing is switched on only for a bounded duration, and
				// SeekToNextThumbnailPosition does nothing while it is off.
				MPlayer.ScrubbingEnabled = true;
				AtualizaLabels();
				if (MPlayer.HasAudio)
					MPlayer.Volume = 0;
				Posicao = MPlayer.Position;
				var hora = MPlayer.NaturalDuration.TimeSpan.TotalMilliseconds - Posicao.TotalMilliseconds;
				// Capture positions are the midpoints of equal slots, for example with 10000 ms
				// left and IntervaloCaptura 2000, intervalo is 5 and the queue gets 1000, 3000,
				// 5000, 7000 and 9000 ms; a fractional intervalo such as 4.5 still yields 5
				// positions, while TotalFrames is truncated to 4.
				var intervalo = hora / IntervaloCaptura;
				TotalFrames = (int)intervalo;
				for (int i = 0; i < intervalo; i++)
				{
					var Valor = Posicao.TotalMilliseconds + ((2 * i + 1) * hora / (2 * intervalo));
					PosicaoParaCaptura.Enqueue(TimeSpan.FromMilliseconds(Valor));
				}

				timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, 200);
				// From here each tick runs both this handler and timerPlayBack_Tick.
				timerPlayBack.Tick += new EventHandler(HandlePlayBackTimerTick);
				timerPlayBack.Start();

			}
			else
			{
				MPlayer.Close();
				timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, IntervaloCaptura);
				timerPlayBack.Tick += new EventHandler(HandlePlayBackTimerTick);
				timerPlayBack.Start();

			}
		}

		private void HandlePlayBackTimerTick(object sender, EventArgs e)
		{
			// The timer is stopped first so that the slow capture and recognition work is not
			// re-entered by another tick.
			timerPlayBack.Stop();
			if (MPlayer == null)
			{
				return;
			}
			// Mirrors the sampling player's position on the visible element, so the labels show
			// the frame being processed.
			meVideo.Position = MPlayer.Position;
			AtualizaLabels();
			Capture();
			SeekToNextThumbnailPosition();
			// While positions remain, the timer is restarted and the loop continues; the cleanup
			// below runs once, after the last position.
			if (MidiaFinalizada == false)
			{
				timerPlayBack.Start();
				return;
			}
			foreach (var arquivoTemporario in ArquivosTemporarios)
			{
				try
				{
					// A file that cannot be deleted is skipped without stopping the cleanup.
					File.Delete(arquivoTemporario);
				}
				catch
				{
				}
			}
			meVideo.Position = new TimeSpan(0);
			btnPlay.IsEnabled = true;
			var janela = (ReconhecimentoFacialMain)JanelaChamadora;
			// Buttons are found by name in the calling window; Capture is re-enabled and Cancel
			// disabled once sampling ends.
			var CaptureButton = ObjetoVisualHelper.FindChild(janela, "btnCapturar", typeof(Button)) as Button;
			var CancelButton = ObjetoVisualHelper.FindChild(janela, "btnCancelar", typeof(Button)) as Button;
			CaptureButton.IsEnabled = true;
			CancelButton.IsEnabled = false;
		}

		private void SeekToNextThumbnailPosition()
		{
			// Returns early when scrubbing is off (unbounded duration or manual capture), so
			// MidiaFinalizada is never set on that path.
			if (MPlayer.ScrubbingEnabled == false)
				return;
			var janela = (ReconhecimentoFacialMain)JanelaChamadora;
			if (PosicaoParaCaptura.Count > 0)
			{
				MPlayer.Position = PosicaoParaCaptura.Dequeue();
			}
			else
			{
				// Empty queue: sampling is marked complete, which tells the tick handler to run
				// its cleanup.
				MidiaFinalizada = true;
				timerPlayBack.Stop();
				MPlayer.Close();
			}
		}

		private void meVideo_MediaOpened(object sender, RoutedEventArgs e)
		{
			try
			{
				// When Processando is set, the visible element builds the same midpoint schedule
				// as MPlayer_MediaOpened, here into TotaldeFrames, with the timer ticking every
				// IntervaloCaptura ms.
				if (Processando)
				{
					if (meVideo.HasAudio)
						meVideo.Volume = 0;
					Posicao = meVideo.Position;
					var hora = meVideo.NaturalDuration.TimeSpan.TotalMilliseconds - Posicao.TotalMilliseconds;
					var intervalo = hora / IntervaloCaptura;
					TotaldeFrames = (int)intervalo;
					for (double i = 0; i < intervalo; i++)
					{
						var Valor = Posicao.TotalMilliseconds + ((2.0 * i + 1) * hora / (2.0 * intervalo));
						PosicaoParaCaptura.Enqueue(TimeSpan.FromMilliseconds(Valor));
					}
					timerPlayBack.Interval = new TimeSpan(0, 0, 0, 0, IntervaloCaptura);
					timerPlayBack.Tick += new EventHandler(HandlePlayBackTimerTick);
					timerPlayBack.Start();
				}
				else
				{
					timerPlayBack.Start();
					// Duracao feeds the slider and label math; reading NaturalDuration.TimeSpan
					// throws when the duration is unknown, which sends control to the catch.
					Duracao = meVideo.NaturalDuration.TimeSpan;
				}
			}
			catch (Exception ex)
			{
				// With no usable duration, the slider is disabled and reset, and Duracao becomes
				// zero, which makes timerPlayBack_Tick skip its update.
				sldPosicao.IsEnabled = false;
				sldPosicao.Value = 0;
				Duracao = new TimeSpan(0);

				CbMessageBox.Show(ex.Message);
			}
		}
		private void meVideo_MediaEnded(object sender, RoutedEventArgs e)
		{
		}
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (tbTamanho != null)
				AtualizaLabels();
		}
		private void sldPosicao_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Ignored during a drag; DragCompleted performs the seek once.
			if (Arrastando) return;
			timerPlayBack.Stop();
			AtualizaPosicao();
			timerPlayBack.Start();
		}
		private void sldVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
		}
		private void sldPosicao_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
		{
			timerPlayBack.Stop();
			Arrastando = true;
		}
		/// <summary>
		/// Stops sampling: the timer halts, automatic capture is switched off, pending positions
		/// are dropped and the sampling player is closed; errors are shown, not rethrown.
		/// </summary>
		public void Parar()
		{
			try
			{
				timerPlayBack.Stop();
				CapturaAutomatica = false;
				PosicaoParaCaptura.Clear();
				if (MPlayer.Source != null)
				{
					MPlayer.Close();
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}

		}
		private void sldPosicao_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
		{
			Arrastando = false;
			AtualizaPosicao();
			timerPlayBack.Start();
		}
		private void timerPlayBack_Tick(object sender, EventArgs e)
		{
			try
			{
				// A zero duration would make the progress division meaningless, so nothing is
				// updated.
				if (Duracao.Ticks == 0) return;
				// Progress is a 0..1 fraction scaled by 1000, for example 30 s of 120 s gives 250.
				var progresso = ((float)meVideo.Position.TotalMilliseconds / (float)Duracao.TotalMilliseconds);
				// The handler is detached while the value is set here, so this refresh is not
				// taken for a user seek.
				sldPosicao.ValueChanged -= sldPosicao_ValueChanged;
				sldPosicao.Value = progresso * 1000;
				sldPosicao.ValueChanged += sldPosicao_ValueChanged;
				AtualizaLabels();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
				throw;
			}

		}
		private void btnMudo_Click(object sender, RoutedEventArgs e)
		{
			if (!meVideo.IsMuted)
			{
				meVideo.IsMuted = true;
				btnMudo.Content = new MaterialDesignThemes.Wpf.PackIcon()
				{
					Kind = MaterialDesignThemes.Wpf.PackIconKind.VolumeMute
				};
			}
			else
			{
				meVideo.IsMuted = false;
				btnMudo.Content = new MaterialDesignThemes.Wpf.PackIcon()
				{
					Kind = MaterialDesignThemes.Wpf.PackIconKind.VolumeHigh
				};
			}
		}
		private void btnPlay_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				meVideo.Play();
				timerPlayBack.Start();
				btnPlay.Visibility = Visibility.Collapsed;
				btnPause.Visibility = Visibility.Visible;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}

		}
		private void btnPause_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				meVideo.Pause();
				timerPlayBack.Stop();
				btnPlay.Visibility = Visibility.Visible;
				btnPause.Visibility = Visibility.Collapsed;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}
		private void AtualizaPosicao()
		{
			// Maps the slider fraction to whole seconds, for example Value 250, Maximum 1000 and
			// 120000 ms give 30000 ms, then 30 s; the milliseconds are dropped.
			var seg = (int)(sldPosicao.Value / sldPosicao.Maximum * Duracao.TotalMilliseconds) / 1000;
			TimeSpan posicao = new TimeSpan(0, 0, 0, seg);
			meVideo.Position = posicao;
			AtualizaLabels();
		}
		private void AtualizaLabels()
		{
			tbPosicao.Text = meVideo.Position.ToString(@"hh\:mm\:ss");
			tbTamanho.Text = Duracao.ToString(@"hh\:mm\:ss");
		}
		/// <summary>
		/// Captures the current frame, saves it as a temporary JPEG, finds its faces and checks
		/// each one against every reference face; any exception is swallowed, so the tick goes on
		/// to the next position.
		/// </summary>
		private void Capture()
		{
			try
			{
				timerPlayBack.Stop();
				var image = CaptureCurrentFrame();
				if (image == null) return;
				var fileTemp = new FileInfo(Path.GetTempFileName());
				ArquivosTemporarios.Add(fileTemp.FullName);
				image.Save(fileTemp.FullName, System.Drawing.Imaging.ImageFormat.Jpeg);
				// Verifica as faces no frame atual
				var FacesFrame = ReconhecimentoFacialHelper.GetFacesDaImagem(fileTemp, Threshould / 100 * -1, false);
				foreach (var faceFrame in FacesFrame)
				{
					foreach (var faceOrigem in FacesComparar)
					{
						// encontra faces semelhantes
						var semelhanca = ReconhecimentoFacialHelper.GetSemelhancaFotoface(faceOrigem.Face, faceFrame, 0.06, (int)faceOrigem.SliderValue);

						if (semelhanca == null) continue;
						semelhanca.TempoVideo = MPlayer.Position.ToString(@"mm\:ss");
						// The target panel is named "stk" plus the reference's Tag; if it is
						// missing, the match is dropped.
						if (ObjetoVisualHelper.FindChild(((ReconhecimentoFacialMain)JanelaChamadora).stkFacesSemelhantes,
							"stk" + faceOrigem.Tag.ToString(), typeof(StackPanel)) is not StackPanel stkFaceCapturada) continue;
						var currentChildren =
							stkFaceCapturada.Children.OfType<UCFotoFaceSemelhante>().ToList();
						var newchild = new UCFotoFaceSemelhante(semelhanca);
						currentChildren.Add(newchild);
						// The panel is rebuilt from the existing matches plus the new one, ordered
						// by descending Similaridade, so the best match stays first.
						stkFaceCapturada.Children.Clear();
						var sorted =
							currentChildren.OrderByDescending(x => x.Similaridade);
						foreach (var child in sorted)
						{
							stkFaceCapturada.Children.Add(child);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
		private void FaceVideo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Toggles a captured face's selection and shows it with a lime-green or
				// transparent border.
				var videoFace = (UCFaceCapturada_Video)sender;
				if (videoFace.Selecionado)
				{
					videoFace.brd.BorderBrush = Brushes.Transparent;
					videoFace.Selecionado = false;
				}
				else
				{
					videoFace.brd.BorderBrush = Brushes.LimeGreen;
					videoFace.Selecionado = true;
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}
		/// <summary>
		/// Returns the current frame as a GDI+ image rotated by AnguloImagem, or null on any
		/// exception. Only 90, 180 and 270 rotate; any other angle leaves the image as drawn.
		/// </summary>
		private System.Drawing.Image CaptureCurrentFrame()
		{
			Size renderSize = new Size(96, 96);
			var width = MPlayer.NaturalVideoWidth;
			var height = MPlayer.NaturalVideoHeight;
			try
			{
				// Automatic path: the frame is drawn straight from MPlayer at its native size and
				// 96 dpi.
				if (MPlayer.ScrubbingEnabled && CapturaAutomatica)
				{
					var drawingVisual = new DrawingVisual();
					var rect = new Rect(0, 0, width, height);
					var pixels = new uint[width * height];
					var targetBitmap = new RenderTargetBitmap(width, height, renderSize.Width, renderSize.Height, PixelFormats.Pbgra32);
					using (var drawingContext = drawingVisual.RenderOpen())
					{
						drawingContext.DrawVideo(MPlayer, rect);
					}

					targetBitmap.Render(drawingVisual);
					// The stride is width * 4 because Pbgra32 uses 4 bytes per pixel.
					targetBitmap.CopyPixels(pixels, width * 4, 0);

					ImageSource thumbnail = targetBitmap;
					// The stream is left open; GDI+ needs the source stream for as long as an
					// image loaded with Image.FromStream is used.
					var ms = new MemoryStream();
					BmpBitmapEncoder bitmapEncoder = new();
					bitmapEncoder.Frames.Add(
						BitmapFrame.Create(thumbnail as RenderTargetBitmap));
					bitmapEncoder.Save(ms);
					var img = System.Drawing.Image.FromStream(ms);
					switch (AnguloImagem)
					{
						case 90:
							img.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
							break;
						case 180:
							img.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
							break;
						case 270:
							img.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
							break;
					}
					return (img);
				}

				// Manual path: a new player opens the same file at meVideo's current position, and
				// its size is read after Play and Stop.
				var VideoPlayer = new MediaPlayer();
				var posicao = meVideo.Position;

				VideoPlayer.Open(new System.Uri(Arquivo.FullName, UriKind.Absolute));
				VideoPlayer.Position = meVideo.Position;
				VideoPlayer.Play();
				VideoPlayer.Stop();
				width = VideoPlayer.NaturalVideoWidth;
				height = VideoPlayer.NaturalVideoHeight;
				var drawingVisualVideoPlayer = new DrawingVisual();
				var rectVideoPlayer = new Rect(0, 0, width, height);
				var pixelsVideoPlayer = new uint[width * height];
				var targetBitmapVideoPlayer = new RenderTargetBitmap(width, height, renderSize.Width, renderSize.Height, PixelFormats.Pbgra32);
				using (var drawingContext = drawingVisualVideoPlayer.RenderOpen())
				{
					drawingContext.DrawVideo(VideoPlayer, rectVideoPlayer);
				}

				targetBitmapVideoPlayer.Render(drawingVisualVideoPlayer);
				targetBitmapVideoPlayer.CopyPixels(pixelsVideoPlayer, width * 4, 0);
				ImageSource thumbnailVideoPlayer = targetBitmapVideoPlayer;
				var msVideoPlayer = new MemoryStream();
				BmpBitmapEncoder bitmapEncoderVideoPlayer = new();
				bitmapEncoderVideoPlayer.Frames.Add(BitmapFrame.Create(thumbnailVideoPlayer as RenderTargetBitmap));
				bitmapEncoderVideoPlayer.Save(msVideoPlayer);
				var imgVideoPlayer = System.Drawing.Image.FromStream(msVideoPlayer);
				VideoPlayer = null;
				switch (AnguloImagem)
				{
					case 90:
						imgVideoPlayer.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
						break;
					case 180:
						imgVideoPlayer.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
						break;
					case 270:
						imgVideoPlayer.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
						break;
				}
				return (imgVideoPlayer);
			}
			catch
			{
				return null;
			}
		}
		public void CapturaFrame()
		{
			// Turning scrubbing and automatic capture off sends CaptureCurrentFrame down the path
			// that reads meVideo's position, and makes SeekToNextThumbnailPosition return early.
			MPlayer.ScrubbingEnabled = false;
			CapturaAutomatica = false;
			var image = CaptureCurrentFrame();
			if (image == null) return;
			var fileTemp = new FileInfo(Path.GetTempFileName());
			ArquivosTemporarios.Add(fileTemp.FullName);
			image.Save(fileTemp.FullName, System.Drawing.Imaging.ImageFormat.Jpeg);
			// Verifica as faces no frame atual
			var FacesFrame = ReconhecimentoFacialHelper.GetFacesDaImagem(fileTemp, Threshould / 100 * -1, false);
			var janela = (ReconhecimentoFacial_CarregarVideo)JanelaChamadora;
			foreach (var faceFrame in FacesFrame)
			{
				foreach (var faceOrigem in FacesComparar)
				{
					// encontra faces semelhantes
					var semelhanca = ReconhecimentoFacialHelper.GetSemelhancaFotoface(faceOrigem.Face, faceFrame, 0.06, 60);
					if (semelhanca == null) continue;
					semelhanca.TempoVideo = MPlayer.Position.ToString(@"mm\:ss");
					// Here the panel is matched by its Tag instead of by name; a panel whose Tag
					// is null would throw.
					var stkFaceCapturada = ((ReconhecimentoFacialMain)JanelaChamadora).stkFacesSemelhantes.Children
						.OfType<StackPanel>()
						.FirstOrDefault(x => x.Tag.ToString() == faceOrigem.Tag.ToString());
					if (stkFaceCapturada == null) continue;
					var currentChildren =
						stkFaceCapturada.Children.OfType<UCFotoFaceSemelhante>().ToList();
					var newchild = new UCFotoFaceSemelhante(semelhanca);
					currentChildren.Add(newchild);
					stkFaceCapturada.Children.Clear();
					var sorted =
						currentChildren.OrderByDescending(x => x.Similaridade);
					foreach (var child in sorted)
					{
						stkFaceCapturada.Children.Add(child);
					}
				}
			}
		}
	}
}
