using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The Origem step of ReconhecimentoFacial: the faces to search for, picked on an image (a click on a face's box
    /// toggles it) or among the faces the player captures in a video.
    /// </summary>
    public partial class UCSelecionarArquivosFaces : UserControl
    {
        public ObservableCollection<FotoFace> FacesSelecionadas { get; } = new ObservableCollection<FotoFace>();

        private BitmapImage imagemAtual;
        private List<FotoFace> facesDaImagem = new List<FotoFace>();
        private int reticencias;

        public UCSelecionarArquivosFaces()
        {
            InitializeComponent();
            itemsFacesSelecionadas.ItemsSource = FacesSelecionadas;
            ucMediaPlayer.CarregarControle(this);
        }

        internal void PrepararFacesImportadasDeOutraFerramenta(List<FotoFace> faces)
        {
            foreach (var face in faces)
            {
                FacesSelecionadas.Add(face);
            }
            AtualizarContagem();
        }

        /// <summary>Refuses while a video capture runs; otherwise clears the image, the video and the selection.</summary>
        internal bool LimparControles()
        {
            if (ucMediaPlayer.Processando)
            {
                return false;
            }
            ucMediaPlayer.LimparComponente();
            imagemAtual = null;
            imgImagem.Source = null;
            facesDaImagem.Clear();
            FacesSelecionadas.Clear();
            RedimensionarBoudingBoxes();
            return true;
        }

        /// <summary>
        /// Fits the image to the canvas and redraws each face's box at the same scale: green when the face is
        /// selected, red otherwise.
        /// </summary>
        internal void RedimensionarBoudingBoxes()
        {
            foreach (var anterior in cnvImagem.Children.OfType<Rectangle>().ToList())
            {
                cnvImagem.Children.Remove(anterior);
            }
            if (imagemAtual == null)
            {
                return;
            }

            double escala = Math.Min(cnvImagem.ActualWidth / imagemAtual.PixelWidth, cnvImagem.ActualHeight / imagemAtual.PixelHeight);
            imgImagem.Width = imagemAtual.PixelWidth * escala;
            imgImagem.Height = imagemAtual.PixelHeight * escala;
            foreach (var face in facesDaImagem)
            {
                var retangulo = new Rectangle
                {
                    Width = face.BoundingBox.Width * escala,
                    Height = face.BoundingBox.Height * escala,
                    Stroke = FacesSelecionadas.Contains(face) ? Brushes.LimeGreen : Brushes.Red,
                    StrokeThickness = 2,
                    Fill = Brushes.Transparent,
                    Tag = face
                };
                Canvas.SetLeft(retangulo, face.BoundingBox.Left * escala);
                Canvas.SetTop(retangulo, face.BoundingBox.Top * escala);
                retangulo.MouseLeftButtonUp += Retangulo_MouseLeftButtonUp;
                cnvImagem.Children.Add(retangulo);
            }
        }

        internal void AtualizarFacesSelecionadasEmVideo(FotoFace face, bool selecionado)
        {
            if (selecionado)
                FacesSelecionadas.Add(face);
            else
                FacesSelecionadas.Remove(face);
            AtualizarContagem();
        }

        internal void AtualizarReticenciasBuscandoFaces()
        {
            reticencias = reticencias % 3 + 1;
            tbBuscandoFaces.Text = Lang.Label("Buscando") + new string('.', reticencias);
        }

        private void AtualizarContagem()
        {
            (Window.GetWindow(this) as ReconhecimentoFacial)?.AtualizarControleDeFacesSelecionadas(FacesSelecionadas.Count);
        }

        private void Retangulo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var retangulo = (Rectangle)sender;
            var face = (FotoFace)retangulo.Tag;
            bool selecionar = !FacesSelecionadas.Contains(face);
            retangulo.Stroke = selecionar ? Brushes.LimeGreen : Brushes.Red;
            AtualizarFacesSelecionadasEmVideo(face, selecionar);
        }

        private void btnAbrirImagem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialogo = new OpenFileDialog { Filter = "Image Files (*.jpeg;*.jpg;*.bmp;*.png)|*.jpeg;*.jpg;*.bmp;*.png" };
                if (dialogo.ShowDialog() != true)
                {
                    return;
                }
                using (new WaitCursor(TipoCursor.PesquisaFace))
                {
                    ucMediaPlayer.Visibility = Visibility.Collapsed;
                    cnvImagem.Visibility = Visibility.Visible;
                    facesDaImagem = ReconhecimentoFacialHelper.GetFacesDaImagem(new FileInfo(dialogo.FileName));
                    imagemAtual = ImagemHelper.imagemBitmapDeUriString(dialogo.FileName);
                    imgImagem.Source = imagemAtual;
                    RedimensionarBoudingBoxes();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrirVideo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialogo = new OpenFileDialog { Filter = "Video Files (*.mp4;*.avi;*.wmv;*.mov)|*.mp4;*.avi;*.wmv;*.mov|All Files (*.*)|*.*" };
                if (dialogo.ShowDialog() != true)
                {
                    return;
                }
                cnvImagem.Visibility = Visibility.Collapsed;
                ucMediaPlayer.Visibility = Visibility.Visible;
                ucMediaPlayer.CarregarControleComVideo(new VideoReconhecimentoFacial(dialogo.FileName));
                btnBuscarFaces.IsEnabled = true;
                btnFacesFrame.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBuscarFaces_Click(object sender, RoutedEventArgs e)
        {
            grdTextoCaptura.Visibility = Visibility.Visible;
            ucMediaPlayer.IniciarCaptura();
        }

        private void btnFacesFrame_Click(object sender, RoutedEventArgs e)
        {
            ucMediaPlayer.CapturaFrame();
        }

        private void btnCancelarCaptura_Click(object sender, RoutedEventArgs e)
        {
            ucMediaPlayer.Parar();
            grdTextoCaptura.Visibility = Visibility.Hidden;
        }
    }
}
