/*
 * A WPF dialog that loads one image, from a file dialog or a drag-and-drop, finds the faces in it
 * and lets the user choose some of them. Each run of ProcessarImagem shows the image on cnvFaces
 * and lays a red rectangle over every detected face, with the face object in the rectangle's Tag.
 * Clicking a rectangle, or the select-all box, turns it LimeGreen, which marks it as chosen. The
 * accuracy slider sets Threshold, which the next detection run uses. The send command copies the
 * faces of the green rectangles into FacesSelecionadas and closes with DialogResult true, so the
 * caller can read them.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using DlibDotNet;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Syncfusion.Windows.Shared;
using Colors = System.Windows.Media.Colors;
using DataFormats = System.Windows.DataFormats;
using FileDialog = Microsoft.Win32.FileDialog;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Windows.Controls.Image;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace _solrezo.Caseboard.UI.Analise
{
	public partial class ReconhecimentoFacial_CarregarImagem : ChromelessWindow, INotifyPropertyChanged
	{
		/// <summary>
		/// Static, so all instances share them. The first two are bound to this window's handlers
		/// in CarregarEventosRoteados and given to the ribbon buttons in PreencherAbasERibbons.
		/// </summary>
		public static RoutedCommand btnAbrirArquivo = new RoutedCommand();
		public static RoutedCommand btnEnviarFacesCapturadas = new RoutedCommand();
		public static RoutedCommand btnReprocessarImagem = new RoutedCommand();

		public FileInfo ImagemSelecionada { get; set; }

		/// <summary>
		/// Extensions accepted on drop. They are compared case-insensitively against
		/// FileInfo.Extension, so "photo.PNG" passes.
		/// </summary>
		private readonly string[] formatos = new[] { ".jpg", ".jpeg", ".bmp", ".png" };

		/// <summary>
		/// Result of the dialog, filled from the green rectangles just before closing.
		/// </summary>
		public List<FotoFace> FacesSelecionadas { get; set; } = new List<FotoFace>();

		/// <summary>
		/// Faces from the latest detection run, replaced on every run.
		/// </summary>
		public List<FotoFace> FacesEncontradas { get; set; } = new List<FotoFace>();

		/// <summary>
		/// Holds the slider value negated: a slider at 40 gives -40, and ProcessarImagem passes
		/// -0.4 to the detector.
		/// </summary>
		public double Threshold { get; set; }

		public string TituloJanela
		{
			get
			{
				return Title; 
			}
			set
			{
				Title = value;
			}
		}

		public string IconeJanela { get; set; }

		public string Topo { get; set; }

		public Brush CorJanela { get; set; }

		/// <summary>
		/// Recomputed from CorJanela on every read.
		/// </summary>
		public Brush _corJanelaEscura
		{
			get
			{
				return ImagemHelper.EscurecerCor(CorJanela);
			}
		}



		public ReconhecimentoFacial_CarregarImagem()
		{
			InitializeComponent();
			// The command bindings must exist before the ribbon buttons that use these commands
			// are created in Loaded.
			CarregarEventosRoteados();

			TituloJanela = Lang.Label("Capturar_Faces_Imagem");
			IconeJanela = "ReconhecimentoFacial";
			Topo = "Topo_Reconhecimento_Facial";
			// The as-cast gives null when the resource is missing or is not a SolidColorBrush, and
			// the window and status bar then get no background.
			CorJanela = Application.Current.Resources["CorReconhecimentoFacial"] as SolidColorBrush;
			Background = CorJanela;
			sbStatusBar.Background = CorJanela;
		}

		private List<Aba> abas = new List<Aba>();

		private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// Fills abas before UCRibbonAreaAbas receives the list.
			PreencherAbasERibbons();

			UCRibbonAreaAbas areaRibbon = new UCRibbonAreaAbas(abas)
			{
				CorJanela = CorJanela,
				ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
				ImagemBackground = Application.Current.Resources[Topo] as ImageSource
			};

			areaRibbon.gridRibbon.Visibility = Visibility.Visible;
			areaRibbon.gridAbas.Visibility = Visibility.Hidden;

			areaRibbon.gridIcone.Height = 40;
			areaRibbon.ImgBackground.Width = 300;

			borderTopo.Child = areaRibbon;

			// Placeholder shown until an image is loaded. It is centred with ActualHeight and
			// ActualWidth, which hold real sizes only after layout, hence Loaded.
			UCArrasteAqui ucArrasteAqui = new UCArrasteAqui(Lang.Message("Arraste_uma_imagem_aqui_ou_clique_em_Abrir_Arquivo"), null);
			cnvFaces.Children.Add(ucArrasteAqui);

			Canvas.SetTop(ucArrasteAqui, (cnvFaces.ActualHeight / 2) - (ucArrasteAqui.Height / 2));
			Canvas.SetLeft(ucArrasteAqui, (cnvFaces.ActualWidth / 2) - (ucArrasteAqui.Width / 2));

			// Removing before adding keeps a single subscription if Loaded runs more than once.
			Drop -= CnvFaces_Drop;
			Drop += CnvFaces_Drop;
		}

		private void CnvFaces_Drop(object sender, DragEventArgs e)
		{
			try
			{
				using (WaitCursor wait = new WaitCursor(TipoCursor.PesquisaFace))
				{
					base.OnDrop(e);
					if (e.Data.GetDataPresent(DataFormats.FileDrop))
					{
						var arquivos = ((string[])e.Data.GetData(DataFormats.FileDrop));
						// Only the first dropped file is used. Drops that carry no file list are
						// ignored without a message.
						var arquivo = new FileInfo(arquivos[0]);

						if (formatos.Any(x => string.Equals(x, arquivo.Extension, StringComparison.OrdinalIgnoreCase)))
						{
							// The check lets later drops skip the removal once the placeholder is
							// gone.
							if (cnvFaces.Children.OfType<UCArrasteAqui>().Any())
							{
								cnvFaces.Children.Remove(cnvFaces.Children.OfType<UCArrasteAqui>().ToList().First());
							}

							ImagemSelecionada = arquivo;
							ProcessarImagem();
						}
						else
						{
							CbMessageBox.Show(Lang.Message("Formato_de_arquivo_incorreto."));
						}
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Any stroke other than Red becomes Red, so a second click deselects a face.
		/// </summary>
		private void Retangulo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				(sender as Rectangle).Stroke = (sender as Rectangle).Stroke == Brushes.Red ? Brushes.LimeGreen : Brushes.Red;
			}
			catch (Exception)
			{

				throw;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void CarregarEventosRoteados()
		{
			CommandBindings.Add(new CommandBinding(btnAbrirArquivo, btnAbrirArquivo_Executed));
			CommandBindings.Add(new CommandBinding(btnEnviarFacesCapturadas, btnEnviarFacesCapturadas_Executed));
		}

		private void PreencherAbasERibbons()
		{
			// The single tab holds both buttons. Loaded hides the tab strip, so only the ribbon
			// row shows.
			Aba abaEscondida = new Aba("Página Inicial", true, true, "");

			BotaoRibbonHelper.CriarBotao(abaEscondida, "RecFacAbrirArquivoImagem", Lang.Label("Arquivos"), Lang.Label("Abrir_Arquivo_ML"), btnAbrirArquivo, false);
			BotaoRibbonHelper.CriarSeparador(abaEscondida);

			BotaoRibbonHelper.CriarBotao(abaEscondida, "RecFacEnviarFacesCapturadas", Lang.Label("Enviar"), Lang.Label("Enviar_Faces_Capturadas_ML"), btnEnviarFacesCapturadas, false);

			abas.Add(abaEscondida);
		}

		private void btnAbrirArquivo_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				OpenFileDialog open = new OpenFileDialog();
				open.DefaultExt = ".*";
				// The "All Files" entry lets a file outside formatos be chosen here, unlike on
				// drop.
				open.Filter = "Image Files (*.jpeg;*.jpg;*.bmp;*.png)|*.jpeg;*.jpg;*.bmp;*.png|All Files (*.*)|*.*";

				if (open.ShowDialog() == true)
				{
					if (cnvFaces.Children.OfType<UCArrasteAqui>().Any())
					{
						cnvFaces.Children.Remove(cnvFaces.Children.OfType<UCArrasteAqui>().ToList().First());
					}

					ImagemSelecionada = new FileInfo(open.FileName);

					using (WaitCursor wait = new WaitCursor(TipoCursor.PesquisaFace))
					{
						this.ProcessarImagem();
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		private void btnEnviarFacesCapturadas_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// The test is on faces found, not chosen. With faces but no green rectangle,
				// FacesSelecionadas ends up empty and the dialog still closes with true.
				if (FacesEncontradas.Any())
				{
					FacesSelecionadas = cnvFaces.Children.OfType<Rectangle>().Where(x => x.Stroke == Brushes.LimeGreen).Select(x => x.Tag as FotoFace).ToList();

					// Setting DialogResult works only when the window was opened with ShowDialog.
					// Otherwise WPF throws, and the catch shows the message.
					DialogResult = true;
					this.Close();
				}
				else
				{
					CbMessageBox.Show(Lang.Message("Nenhuma_face_selecionada"), Lang.Label("Reconhecimento_Facial"));
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		private void btnReprocessar_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Detection runs again with the current Threshold. The new rectangles all start
				// red, so earlier choices are lost.
				FacesSelecionadas.Clear();

				using (WaitCursor wait = new WaitCursor(TipoCursor.PesquisaFace))
				{
					this.ProcessarImagem();
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Detects the faces of ImagemSelecionada with the current Threshold (scaled by 1/100, as the
		/// reprocessing in ReconhecimentoFacial_SelecionarFaces does), shows the image at its pixel size and
		/// outlines each face with a red rectangle carrying the face in Tag; a click turns it green (selected).
		/// While ckMostrarPontosDaFace is checked, the face landmarks are drawn on the image.
		/// </summary>
		private void ProcessarImagem()
		{
			FacesEncontradas = ReconhecimentoFacialHelper.GetFacesDaImagem(ImagemSelecionada, Threshold / 100, false);
			var imagem = ImagemHelper.imagemBitmapDeUriString(ImagemSelecionada.FullName);
			imgFoto.Source = imagem;
			imgFoto.Width = imagem.PixelWidth;
			imgFoto.Height = imagem.PixelHeight;

			// ToList takes a snapshot, because removing children while enumerating the live
			// collection would throw.
			foreach (var anterior in cnvFaces.Children.OfType<Rectangle>().ToList())
			{
				cnvFaces.Children.Remove(anterior);
			}
			foreach (var face in FacesEncontradas)
			{
				// Every rectangle starts red (not chosen), even when ckSelecionarTodas is checked.
				// The bounding box values are used unchanged as canvas size and position, with no
				// scaling against the image.
				var retangulo = new Rectangle { Width = face.BoundingBox.Width, Height = face.BoundingBox.Height, Stroke = Brushes.Red, StrokeThickness = 2, Fill = Brushes.Transparent, Tag = face };
				Canvas.SetLeft(retangulo, face.BoundingBox.Left);
				Canvas.SetTop(retangulo, face.BoundingBox.Top);
				retangulo.MouseLeftButtonUp += Retangulo_MouseLeftButtonUp;
				cnvFaces.Children.Add(retangulo);
			}

			// Redraws the landmarks for the new faces. The handler ignores its arguments, so null
			// is passed.
			if (ckMostrarPontosDaFace.IsChecked == true)
			{
				ckMostrarPontosDaFace_Checked(ckMostrarPontosDaFace, null);
			}
		}

		private void ckSelecionarTodas_Checked(object sender, RoutedEventArgs e)
		{
			// Checked and Unchecked both route here. A face counts as selected while its rectangle
			// is LimeGreen, so every rectangle takes the box's state.
			foreach (var retangulo in cnvFaces.Children.OfType<Rectangle>())
			{
				retangulo.Stroke = ckSelecionarTodas.IsChecked == true ? Brushes.LimeGreen : Brushes.Red;
			}
		}

		private void ckMostrarPontosDaFace_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				// Ticking the box before any image is loaded does nothing.
				if (ImagemSelecionada == null) return;

				// The rectangles stay on the canvas for the selection, so only the landmarks are
				// drawn on the image; unchecked, the plain image is shown again.
				imgFoto.Source = ckMostrarPontosDaFace.IsChecked == true && FacesEncontradas.Any()
					? ReconhecimentoFacialHelper.DesenhaBoundingBoxEPontosDasFaces(FacesEncontradas, false, true)
					: ImagemHelper.imagemBitmapDeUriString(ImagemSelecionada.FullName);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		private void sliderAcuracia_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Negated so that a higher slider value gives a lower Threshold: slider 60 gives -60.
			// The text box shows the slider's own value, 60.
			Threshold = ((Slider)sender).Value * -1;
			tbThreshould.Text = (Threshold * -1).ToString();
		}
	}
}
