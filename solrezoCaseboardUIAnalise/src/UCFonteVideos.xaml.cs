using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The video source of ReconhecimentoFacial: videos whose faces, captured by the player and ticked, are
    /// compared with the searched faces.
    /// </summary>
    public partial class UCFonteVideos : UserControl
    {
        public ObservableCollection<ItemFotoFaceVideo> Videos { get; } = new ObservableCollection<ItemFotoFaceVideo>();

        public UCFonteVideos()
        {
            InitializeComponent();
            lstVideos.ItemsSource = Videos;
            ucMediaPlayer.CarregarControle(this);
        }

        /// <summary>The videos with at least one face ticked.</summary>
        internal IEnumerable<ItemFotoFace> GetFaces()
        {
            return Videos.Where(video => video.ListaFaces.Any());
        }

        internal void LimparControles()
        {
            ucMediaPlayer.LimparComponente();
            Videos.Clear();
        }

        private void btnAdicionarVideos_Click(object sender, RoutedEventArgs e)
        {
            var dialogo = new OpenFileDialog { Multiselect = true, Filter = "Video Files (*.mp4;*.avi;*.wmv;*.mov)|*.mp4;*.avi;*.wmv;*.mov|All Files (*.*)|*.*" };
            if (dialogo.ShowDialog() == true)
            {
                foreach (var arquivo in dialogo.FileNames)
                {
                    Videos.Add(new ItemFotoFaceVideo(arquivo));
                }
            }
        }

        private void lstVideos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstVideos.SelectedItem is ItemFotoFaceVideo video)
            {
                ucMediaPlayer.CarregarControleComVideo(video);
            }
        }

        private void btnBuscarFaces_Click(object sender, RoutedEventArgs e)
        {
            if (lstVideos.SelectedItem != null)
            {
                ucMediaPlayer.IniciarCaptura();
            }
        }

        private void btnCancelarCaptura_Click(object sender, RoutedEventArgs e)
        {
            ucMediaPlayer.Parar();
        }
    }
}
