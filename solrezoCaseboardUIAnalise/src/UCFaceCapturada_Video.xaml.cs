/*
 * Shows one face captured from a video as a 100 by 100 thumbnail with its time label. The
 * constructor stores the face and changes the image or text only when it has a face or a non-empty
 * time, leaving the XAML defaults otherwise.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise {
    /// <summary>
    /// Interação lógica para UCFaceCapturada_Video.xam
    /// </summary>
    public partial class UCFaceCapturada_Video : UserControl {

        #region Campos e Propriedades

        public FotoFace Face { get; set; }
        public string Tempo { get; set; }
        public bool Selecionado { get; set; }

        public UCFaceCapturada_Video(FotoFace face, string tempo) {
            InitializeComponent();

            this.Face = face;
            if (!string.IsNullOrEmpty(tempo))
                this.tbTempo.Text = tempo;
            if (this.Face != null)
                this.img.Source = ImagemHelper.ByteArrayToBitmapImage(Face.ImagemFace, 100, 100);
        }


        #endregion
    }
}
