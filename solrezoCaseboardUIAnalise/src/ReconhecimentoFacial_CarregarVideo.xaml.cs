using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Captures faces from a video with the player (frame by frame or along the video) and hands back the faces
    /// found (FacesSelecionadas) when they are sent.
    /// </summary>
    public partial class ReconhecimentoFacial_CarregarVideo : ChromelessWindow
    {
        public List<FotoFace> FacesSelecionadas { get; set; } = new List<FotoFace>();

        public ReconhecimentoFacial_CarregarVideo()
        {
            InitializeComponent();
            Title = Lang.Label("Capturar_Faces_Video");
            ucMediaPlayer.CarregarControle(this);
        }

        public ReconhecimentoFacial_CarregarVideo(FileInfo arquivo) : this()
        {
            CarregarVideo(arquivo.FullName);
        }

        private void CarregarVideo(string arquivo)
        {
            ucMediaPlayer.CarregarControleComVideo(new VideoReconhecimentoFacial(arquivo));
            btnBuscarFaces.IsEnabled = true;
            btnFacesFrame.IsEnabled = true;
        }

        private void btnAbrirVideo_Click(object sender, RoutedEventArgs e)
        {
            var dialogo = new OpenFileDialog { Filter = "Video Files (*.mp4;*.avi;*.wmv;*.mov)|*.mp4;*.avi;*.wmv;*.mov|All Files (*.*)|*.*" };
            if (dialogo.ShowDialog() == true)
            {
                CarregarVideo(dialogo.FileName);
            }
        }

        private void btnBuscarFaces_Click(object sender, RoutedEventArgs e)
        {
            ucMediaPlayer.IniciarCaptura();
        }

        private void btnFacesFrame_Click(object sender, RoutedEventArgs e)
        {
            ucMediaPlayer.CapturaFrame();
        }

        private void btnCancelarCaptura_Click(object sender, RoutedEventArgs e)
        {
            ucMediaPlayer.Parar();
        }

        private void btnEnviarFaces_Click(object sender, RoutedEventArgs e)
        {
            FacesSelecionadas = ucMediaPlayer.FacesEncontradas.Select(face => face.FotoFace).ToList();
            if (!FacesSelecionadas.Any())
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_face_selecionada"), Lang.Label("Reconhecimento_Facial"));
                return;
            }
            DialogResult = true;
        }
    }
}
