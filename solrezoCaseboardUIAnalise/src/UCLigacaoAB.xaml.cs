/*
 * Builds a summary row for a link between two entities: both entity icons, both entity labels and
 * the link's own label drawn into images, plus left and right arrow rectangles matching the link
 * direction. The constructor stores the LigacaoVisual and then runs InserirEntidadeVisual before
 * InserirLigacaoVisual. Both methods compare label heights with this.Height and may enlarge it, so
 * the link label is checked against the height the entity labels already set. Any exception is
 * shown in a message box, and the control stays as far as it had been filled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using System;
using System.Linq;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Controls.Primitives;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCLigacaoAB.xam
    /// </summary>
    public partial class UCLigacaoAB : UserControl
    {
        #region Campos
        /// <summary>
        /// Holds the direction string picked by the switch in InserirLigacaoVisual. It keeps "-" if
        /// construction fails before that switch runs.
        /// </summary>
        public string Direcao = "-";

        public LigacaoVisual LigacaoVisual;
        #endregion

        #region Construtores
        /// <summary>
        /// The argument must carry both entity visuals, their labels and the link's label, because
        /// every step dereferences them.
        /// </summary>
        public UCLigacaoAB(LigacaoVisual ligacaoVisual)
        {
            InitializeComponent();

            try
            {
                LigacaoVisual = ligacaoVisual;

                InserirEntidadeVisual(); 
                InserirLigacaoVisual();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Métodos
        private void InserirEntidadeVisual()
        {
            imgIconeA.Source = LigacaoVisual.EntidadeVisualA.ImagemExibicao;
            imgIconeB.Source = LigacaoVisual.EntidadeVisualB.ImagemExibicao;

            double alturaEtiquetaA = 0;
            // A label only counts when it is taller than the current control, and then 10 is added
            // as padding. Example: Height 30, label A 40 tall, label B 20 tall gives 50 and 0, so
            // Height becomes Max(30, Max(50, 0)) = 50.
            if (LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height > this.Height)
            {
                alturaEtiquetaA = LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height + 10;
            }
            double alturaEtiquetaB = 0;
            if (LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height > this.Height)
            {
                alturaEtiquetaB = LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height + 10;
            }
            this.Height = Math.Max(this.Height, Math.Max(alturaEtiquetaA, alturaEtiquetaB));

            // Each image is sized to its formatted text, so the drawing is not stretched or
            // cropped.
            imgEtiquetaA.Height = LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height;
            imgEtiquetaA.Width = LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Width;

            imgEtiquetaB.Height = LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height;
            imgEtiquetaB.Width = LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Width;

            {
                var drawingGroup = new DrawingGroup();

                // The DrawingImage refers to the group, and the drawn text is committed to it when
                // the context is disposed at the end of the using block.
                using (var drawingContext = drawingGroup.Open())
                {
                    drawingContext.DrawText(LigacaoVisual.EntidadeVisualA.EtiquetaVisual.TextoFormatado, new Point(0, 0));
                    var drawingImage = new DrawingImage(drawingGroup);

                    imgEtiquetaA.Source = drawingImage;
                }
            }
            {
                var drawingGroup = new DrawingGroup();

                using (var drawingContext = drawingGroup.Open())
                {
                    drawingContext.DrawText(LigacaoVisual.EntidadeVisualB.EtiquetaVisual.TextoFormatado, new Point(0, 0));
                    var drawingImage = new DrawingImage(drawingGroup);

                    imgEtiquetaB.Source = drawingImage;
                }
            }
        }
        private void InserirLigacaoVisual()
        {
            // Same rule as for the entity labels: the height grows only to fit this label plus 10,
            // starting from whatever InserirEntidadeVisual left.
            if (LigacaoVisual.EtiquetaVisual.TextoFormatado.Height > this.Height)
            {
                this.Height = LigacaoVisual.EtiquetaVisual.TextoFormatado.Height + 10;
            }

            // The size is taken before any reformatting below, so it reflects the label's current
            // formatting.
            imgEtiquetaLigacao.Height = LigacaoVisual.EtiquetaVisual.TextoFormatado.Height;
            imgEtiquetaLigacao.Width = LigacaoVisual.EtiquetaVisual.TextoFormatado.Width;

            {
                var drawingGroup = new DrawingGroup();

                using (var drawingContext = drawingGroup.Open())
                {
                    // A selected link's label is drawn after reformatting with false. The
                    // EtiquetaVisual object belongs to the LigacaoVisual, so it is formatted again
                    // with true afterwards and leaves this method in that state.
                    if (LigacaoVisual.Selecionado)
                    {
                        EtiquetaVisual eti = LigacaoVisual.EtiquetaVisual;
                        eti.FormatarTexto(eti.TextoFormatado.Text, false);

                        drawingContext.DrawText(eti.TextoFormatado, new Point(0, 0));

                        eti.FormatarTexto(eti.TextoFormatado.Text, true);
                    }

                    else
                    {
                        drawingContext.DrawText(LigacaoVisual.EtiquetaVisual.TextoFormatado, new Point(0, 0));
                    }
                    var drawingImage = new DrawingImage(drawingGroup);

                    imgEtiquetaLigacao.Source = drawingImage;
                }
            }

            // Only "->", "<-" and "<->" show arrows. "-", null or any other value falls to
            // default, which hides both arrows and stores "-".
            switch (LigacaoVisual.Ligacao.Direcao)
            {
                case "->":
                    Direcao = "->";
                    rectSetaEsquerda.Visibility = Visibility.Collapsed;
                    rectSetaDireita.Visibility = Visibility.Visible;
                    break;
                case "<-":
                    Direcao = "<-";
                    rectSetaEsquerda.Visibility = Visibility.Visible;
                    rectSetaDireita.Visibility = Visibility.Collapsed;
                    break;
                case "<->":
                    Direcao = "<->";
                    rectSetaEsquerda.Visibility = Visibility.Visible;
                    rectSetaDireita.Visibility = Visibility.Visible;
                    break;
                case "-":
                default:
                    Direcao = "-";
                    rectSetaEsquerda.Visibility = Visibility.Collapsed;
                    rectSetaDireita.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        #endregion

    }
}
