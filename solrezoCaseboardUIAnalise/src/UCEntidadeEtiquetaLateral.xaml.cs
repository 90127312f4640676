/*
 * Builds a side label row for one entity. The entity's display image goes into imgIcone, and its
 * formatted label text is drawn into imgEtiqueta as a DrawingImage, centred vertically in the
 * control and drawn bold while the entity is selected.
 */
using _solrezo.Caseboard.Entities;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCEntidadeEtiquetaLateral : UserControl
    {
        public UCEntidadeEtiquetaLateral(EntidadeVisual entidadeVisual)
        {
            InitializeComponent();
            imgIcone.Source = entidadeVisual.ImagemExibicao;

            #region Etiqueta

            // The control grows to fit tall text, with 5 units of margin above and below. For text
            // 40 high in a control 30 high, Height becomes 50 and the text starts at y = (50 - 40)
            // / 2 = 5.
            if (entidadeVisual.EtiquetaVisual.TextoFormatado.Height > this.Height)
            {
                this.Height = entidadeVisual.EtiquetaVisual.TextoFormatado.Height + 10;
            }
            this.imgEtiqueta.Height = entidadeVisual.EtiquetaVisual.TextoFormatado.Height;
            this.imgEtiqueta.Width = entidadeVisual.EtiquetaVisual.TextoFormatado.Width;
            Point ponto = new Point(0, (this.Height - entidadeVisual.EtiquetaVisual.TextoFormatado.Height) / 2);

            DrawingGroup dg = new DrawingGroup();
            using (DrawingContext dc = dg.Open())
            {
                if (!entidadeVisual.Selecionado)
                {
                    dc.DrawText(entidadeVisual.EtiquetaVisual.TextoFormatado, ponto);
                }
                else
                {
                    //coloca a etiqueta em negrito para selecao
                    EtiquetaVisual etiquetaVisual = entidadeVisual.EtiquetaVisual;
                    // The DrawText call must stay between the two FormatarTexto calls, so that the
                    // bold formatting is the one that gets drawn.
                    etiquetaVisual.FormatarTexto(etiquetaVisual.TextoFormatado.Text, false);

                    dc.DrawText(etiquetaVisual.TextoFormatado, ponto);

                    //volta a color a etiqueta normal
                    etiquetaVisual.FormatarTexto(etiquetaVisual.TextoFormatado.Text, true);
                }
                var ee = new DrawingImage(dg);
                this.imgEtiqueta.Source = ee;
            }
            #endregion
        }
    }
}
