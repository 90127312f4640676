/*
 * Shows one link as seen from a given entity: the entity at the other end with its icon and label,
 * the link's own label, and left and right arrows. The constructor stores the entity and the link
 * and then fills the view. If the given entity is end A, end B is shown and the direction is kept.
 * Otherwise end A is shown and the direction is mirrored. The control's height only grows, to fit
 * the taller label plus 10. Direcao exposes the resulting direction as seen from the given entity.
 * Errors are shown in a message box instead of being thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{

    public partial class UCLigacao : UserControl
    {
        /// <summary>
        /// These are the entity the view is built from and the link being shown. Both are set
        /// before CarregarLigacoes reads them.
        /// </summary>
        EntidadeVisual EntidadeVisual;
        LigacaoVisual LigacaoVisual;
        /// <summary>
        /// It stays "-" if construction fails before the direction switch runs.
        /// </summary>
        public string Direcao = "-";
        public UCLigacao(EntidadeVisual entidadeVisual, LigacaoVisual ligacaoVisual)
        {
            InitializeComponent();
            try
            {
                EntidadeVisual = entidadeVisual;
                LigacaoVisual = ligacaoVisual;
                CarregarLigacoes();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CarregarLigacoes()
        {
            // The entity is compared with end A using ==. Any other entity, including end B, takes
            // the else branch and is treated as the B side.
            if (LigacaoVisual.EntidadeVisualA == EntidadeVisual)
            {
                imgIconeB.Source = LigacaoVisual.EntidadeVisualB.ImagemExibicao;
                // Height only grows. With Height 30, a 42-high label raises it to 52, while a
                // 25-high label leaves it at 30. If Height is NaN, the comparison is false and
                // nothing changes.
                if (LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height > this.Height)
                {
                    this.Height = LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height + 10;
                }
                imgEtiquetaB.Height = LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height;
                imgEtiquetaB.Width = LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Width;
                // FormattedText cannot be set as an Image source directly. It is drawn at the
                // origin into a DrawingGroup and wrapped in a DrawingImage, and the Image is sized
                // to the text's width and height.
                var lDrawingGroup = new DrawingGroup();
                using (var dc = lDrawingGroup.Open())
                {
                    dc.DrawText(LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado, new Point(0, 0));
                    // The DrawingGroup's content is committed when the using block closes the
                    // context, so an image created inside the block still shows the text.
                    DrawingImage drawingImage = new DrawingImage(lDrawingGroup);
                    imgEtiquetaB.Source = drawingImage;
                }
                // This check uses the height the previous step may already have raised. With
                // Height 30, an end label of 40 and a link label of 55, Height becomes 50 and then
                // 65, which fits the taller label.
                if (LigacaoVisual.EtiquetaVisual.TextoFormatado.Height > this.Height)
                {
                    this.Height = LigacaoVisual.EtiquetaVisual.TextoFormatado.Height + 10;
                }
                imgEtiquetaLigacao.Height = LigacaoVisual.EtiquetaVisual.TextoFormatado.Height;
                imgEtiquetaLigacao.Width = LigacaoVisual.EtiquetaVisual.TextoFormatado.Width;

                var lDrawingGroupA = new DrawingGroup();
                using (var dc = lDrawingGroupA.Open())
                {
                    dc.DrawText(LigacaoVisual.EtiquetaVisual.TextoFormatado, new Point(0, 0));
                    DrawingImage drawingImage = new DrawingImage(lDrawingGroupA);
                    imgEtiquetaLigacao.Source = drawingImage;
                }
                // Unknown direction strings share the "-" case, so they show no arrows and set
                // Direcao to "-".
                switch (LigacaoVisual.Ligacao.Direcao)
                {
                    case "-":
                    default:
                        {
                            Direcao = "-";
                            rectSetaEsquerda.Visibility = Visibility.Collapsed;
                            rectSetaDireita.Visibility = Visibility.Collapsed;
                            break;
                        }
                    // Seen from end A, the stored direction is kept unchanged, so "->" shows only
                    // the right arrow.
                    case "->":
                        {
                            Direcao = "->";
                            rectSetaEsquerda.Visibility = Visibility.Collapsed;
                            rectSetaDireita.Visibility = Visibility.Visible;
                            break;
                        }
                    case "<-":
                        {
                            Direcao = "<-";
                            rectSetaEsquerda.Visibility = Visibility.Visible;
                            rectSetaDireita.Visibility = Visibility.Collapsed;
                            break;
                        }
                    case "<->":
                        {
                            Direcao = "<->";
                            rectSetaEsquerda.Visibility = Visibility.Visible;
                            rectSetaDireita.Visibility = Visibility.Visible;
                            break;
                        }
                }
            }
            else
            {
                // The mirror of the A branch, showing end A's icon and label and the same link
                // label, with the same grow-only height rule.
                imgIconeB.Source = LigacaoVisual.EntidadeVisualA.ImagemExibicao;
                if (LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height > this.Height)
                {
                    this.Height = LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height + 10;
                }
                imgEtiquetaB.Height = LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height;
                imgEtiquetaB.Width = LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Width;
                var lDrawingGroup = new DrawingGroup();
                using (var dc = lDrawingGroup.Open())
                {
                    dc.DrawText(LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado, new Point(0, 0));
                    DrawingImage drawingImage = new DrawingImage(lDrawingGroup);
                    imgEtiquetaB.Source = drawingImage;
                }
                if (LigacaoVisual.EtiquetaVisual.TextoFormatado.Height > this.Height)
                {
                    this.Height = LigacaoVisual.EtiquetaVisual.TextoFormatado.Height + 10;
                }
                imgEtiquetaLigacao.Height = LigacaoVisual.EtiquetaVisual.TextoFormatado.Height;
                imgEtiquetaLigacao.Width = LigacaoVisual.EtiquetaVisual.TextoFormatado.Width;
                var lDrawingGroupA = new DrawingGroup();
                using (var dc = lDrawingGroupA.Open())
                {
                    dc.DrawText(LigacaoVisual.EtiquetaVisual.TextoFormatado, new Point(0, 0));
                    DrawingImage drawingImage = new DrawingImage(lDrawingGroupA);
                    imgEtiquetaLigacao.Source = drawingImage;
                }
                // Seen from end B, one-way directions are swapped: stored "->" becomes "<-" with
                // the left arrow, and "<-" becomes "->" with the right arrow. "-", "<->" and
                // unknown values do not change.
                switch (LigacaoVisual.Ligacao.Direcao)
                {
                    case "-":
                    default:
                        {
                            Direcao = "-";
                            rectSetaEsquerda.Visibility = Visibility.Collapsed;
                            rectSetaDireita.Visibility = Visibility.Collapsed;
                            break;
                        }
                    case "->":
                        {
                            Direcao = "<-";
                            rectSetaEsquerda.Visibility = Visibility.Visible;
                            rectSetaDireita.Visibility = Visibility.Collapsed;
                            break;
                        }
                    case "<-":
                        {
                            Direcao = "->";
                            rectSetaEsquerda.Visibility = Visibility.Collapsed;
                            rectSetaDireita.Visibility = Visibility.Visible;
                            break;
                        }
                    case "<->":
                        {
                            Direcao = "<->";
                            rectSetaEsquerda.Visibility = Visibility.Visible;
                            rectSetaDireita.Visibility = Visibility.Visible;
                            break;
                        }
                }
            }
        }
    }
}
