/*
 * Holds the text styling for a label and turns it into WPF FormattedText objects that callers read
 * back, along with top-left position properties that this class only stores. Callers set the style
 * properties first: font, size, colour, bold, italic, underline, strikethrough and alignment.
 * FormatarTexto then builds or recolours the formatted texts from those properties. Labels of type
 * EtiquetaEntreEntidades carry three texts, the main one plus an upper and a lower one, and every
 * style is applied to all three; other types use only TextoFormatado. Style changes take effect
 * only after FormatarTexto runs again.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public class EtiquetaVisual
    {
        #region Propriedades

        /// <summary>
        /// Defaults to 0.3; nothing in this class reads it.
        /// </summary>
        public double PosicaoProporcionalEntrePontos { get; set; } = 0.3;

        public FormattedText TextoFormatado { get; set; }

        public FormattedText TextoFormatadoSuperior { get; set; }

        public FormattedText TextoFormatadoInferior { get; set; }

        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

        public Typeface Fonte { get; set; } = new("Arial");

        /// <summary>
        /// Builds a new System.Drawing.Font from the WPF family name and TamanhoFonte on every
        /// read, so two reads give two distinct objects.
        /// </summary>
        public System.Drawing.Font SDFonte => new(Fonte.FontFamily.ToString(), TamanhoFonte);

        public int TamanhoFonte { get; set; } = 10;

        /// <summary>
        /// Cor is the unselected colour; the selected colour is derived from it each time
        /// FormatarTexto runs.
        /// </summary>
        public Brush Cor { get; set; } = Brushes.Black;

        public Point PosicaoTopLeft { get; set; }
        public Point PosicaoTopLeftSuperior { get; set; }
        public Point PosicaoTopLeftInferior { get; set; }

        public bool Negrito { get; set; }
        public bool Italico { get; set; }
        public bool Sublinhado { get; set; }
        public bool Tachado { get; set; }
        public Entities.Alinhamento Alinhamento { get; set; }

        #endregion Propriedades

        #region Métodos

        /// <summary>
        /// Sets TextoFormatado, and for EtiquetaEntreEntidades also the upper and lower texts, from
        /// the current style properties. A non-null text builds a new FormattedText at TamanhoFonte
        /// with Cor, or with the brush from ImagemHelper.GetCorNegativa(Cor) when estaSelecionado
        /// is true. A null text keeps the existing object and only swaps its brush, which needs an
        /// earlier call to have built it. Bold, italic, decorations and alignment are then
        /// reapplied every time, so flags turned off since the last call are undone.
        /// </summary>
        public void FormatarTexto(string textoEtiqueta = null, bool estaSelecionado = false, Entities.TipoEntidade tipoentidade = Entities.TipoEntidade.Icone, string textoEtiquetaSuperior = "", 
            string textoEtiquetaInferior = "")
        {
            // Every type other than EtiquetaEntreEntidades formats the main text only and leaves
            // the upper and lower texts as they are.
            if(tipoentidade != Entities.TipoEntidade.EtiquetaEntreEntidades)
            {
                // Example: FormatarTexto("A") with Cor black builds a new black text; a later
                // FormatarTexto(null, true) keeps "A" and recolours it with the selected brush.
                if (textoEtiqueta != null)
                {
                    if (estaSelecionado){
                        TextoFormatado = new FormattedText(textoEtiqueta, Culture, FlowDirection.LeftToRight, Fonte, TamanhoFonte,
                       ImagemHelper.GetCorNegativa(Cor), 1.0);
                    }
                    else
                    {
                        TextoFormatado = new FormattedText(textoEtiqueta, Culture, FlowDirection.LeftToRight, Fonte, TamanhoFonte,
                        Cor, 1.0);
                    }
                }
                else
                {
                    // Only the brush changes here; the text, font and size stay those of the
                    // FormattedText built earlier.
                    if (estaSelecionado)
                    {
                        TextoFormatado.SetForegroundBrush(ImagemHelper.GetCorNegativa(Cor));
                    }
                    else
                    {
                        TextoFormatado.SetForegroundBrush(Cor);
                    }
                }

                if (Negrito)
                {
                    TextoFormatado.SetFontWeight(FontWeights.Bold);
                }
                else
                {
                    TextoFormatado.SetFontWeight(FontWeights.Normal);
                }

                if (Italico)
                {
                    TextoFormatado.SetFontStyle(FontStyles.Italic);
                }
                else
                {
                    TextoFormatado.SetFontStyle(FontStyles.Normal);
                }

                // Clearing first matters when neither Sublinhado nor Tachado is set, because it
                // removes a decoration left on a reused text by an earlier call.
                TextoFormatado.SetTextDecorations(null);

                // Sublinhado wins over Tachado: with both true, only the Baseline decoration is
                // applied.
                if (Sublinhado)
                {
                    TextoFormatado.SetTextDecorations(TextDecorations.Baseline);
                }
                else if(Tachado)
                {
                    TextoFormatado.SetTextDecorations(TextDecorations.Strikethrough);
                }

                // Any Alinhamento value other than Centralizado or Direita, including Esquerda,
                // falls to the default and aligns left.
                switch (Alinhamento)
                {
                    case Entities.Alinhamento.Esquerda:
                    default:
                        TextoFormatado.TextAlignment = TextAlignment.Left;
                        break;
                    case Entities.Alinhamento.Centralizado:
                        TextoFormatado.TextAlignment = TextAlignment.Center;
                        break;
                    case Entities.Alinhamento.Direita:
                        TextoFormatado.TextAlignment = TextAlignment.Right;
                        break;
                }
            }
            else
            {
                // The same build-or-recolour rule as the single-text branch, applied to the main
                // text.
                if (textoEtiqueta != null)
                {
                    if (estaSelecionado)
                    {
                        TextoFormatado = new FormattedText(textoEtiqueta, Culture, FlowDirection.LeftToRight, Fonte, TamanhoFonte,
                        ImagemHelper.GetCorNegativa(Cor), 1.0);
                    }
                    else
                    {
                        TextoFormatado = new FormattedText(textoEtiqueta, Culture, FlowDirection.LeftToRight, Fonte, TamanhoFonte,
                        Cor, 1.0);
                    }
                }
                else
                {
                    if (estaSelecionado)
                    {
                        TextoFormatado.SetForegroundBrush(ImagemHelper.GetCorNegativa(Cor));
                    }
                    else
                    {
                        TextoFormatado.SetForegroundBrush(Cor);
                    }
                }

                // The upper and lower texts default to empty strings rather than null, so a call
                // that omits them rebuilds them as empty texts. Only an explicit null keeps the
                // existing objects and recolours them.
                if(textoEtiquetaSuperior != null)
                {
                    if (estaSelecionado)
                    {
                        TextoFormatadoSuperior = new FormattedText(textoEtiquetaSuperior, Culture, FlowDirection.LeftToRight, Fonte, TamanhoFonte,
                   ImagemHelper.GetCorNegativa(Cor), 1.0);
                    }
                    else
                    {
                        TextoFormatadoSuperior = new FormattedText(textoEtiquetaSuperior, Culture, FlowDirection.LeftToRight, Fonte, TamanhoFonte,
                        Cor, 1.0);
                    }
                }
                else
                {
                    if (estaSelecionado)
                    {
                        TextoFormatadoSuperior.SetForegroundBrush(ImagemHelper.GetCorNegativa(Cor));
                    }
                    else
                    {
                        TextoFormatadoSuperior.SetForegroundBrush(Cor);
                    }
                }

                
                if (textoEtiquetaInferior != null)
                {
                    if (estaSelecionado)
                    {
                        TextoFormatadoInferior = new FormattedText(textoEtiquetaInferior, Culture, FlowDirection.LeftToRight, Fonte, TamanhoFonte,
                   ImagemHelper.GetCorNegativa(Cor), 1.0);
                    }
                    else
                    {
                        TextoFormatadoInferior = new FormattedText(textoEtiquetaInferior, Culture, FlowDirection.LeftToRight, Fonte, TamanhoFonte,
                        Cor, 1.0);
                    }
                }
                else
                {
                    if (estaSelecionado)
                    {
                        TextoFormatadoInferior.SetForegroundBrush(ImagemHelper.GetCorNegativa(Cor));
                    }
                    else
                    {
                        TextoFormatadoInferior.SetForegroundBrush(Cor);
                    }
                }
                

                // From here each style is applied to all three texts in the same order as the
                // single-text branch. After the call, the three share weight, style, decoration
                // and alignment.
                if (Negrito)
                {
                    TextoFormatado.SetFontWeight(FontWeights.Bold);
                    TextoFormatadoSuperior.SetFontWeight(FontWeights.Bold);
                    TextoFormatadoInferior.SetFontWeight(FontWeights.Bold);
                }
                else
                {
                    TextoFormatado.SetFontWeight(FontWeights.Normal);
                    TextoFormatadoSuperior.SetFontWeight(FontWeights.Normal);
                    TextoFormatadoInferior.SetFontWeight(FontWeights.Normal);
                }

                if (Italico)
                {
                    TextoFormatado.SetFontStyle(FontStyles.Italic);
                    TextoFormatadoSuperior.SetFontStyle(FontStyles.Italic);
                    TextoFormatadoInferior.SetFontStyle(FontStyles.Italic);
                }
                else
                {
                    TextoFormatado.SetFontStyle(FontStyles.Normal);
                    TextoFormatadoSuperior.SetFontStyle(FontStyles.Normal);
                    TextoFormatadoInferior.SetFontStyle(FontStyles.Normal);
                }

                // All three are cleared before the flags are checked, so a text whose flags were
                // switched off loses its old decoration.
                TextoFormatado.SetTextDecorations(null);
                TextoFormatadoSuperior.SetTextDecorations(null);
                TextoFormatadoInferior.SetTextDecorations(null);

                // The same precedence as above applies to all three texts: underline over
                // strikethrough.
                if (Sublinhado)
                {
                    TextoFormatado.SetTextDecorations(TextDecorations.Baseline);
                    TextoFormatadoSuperior.SetTextDecorations(TextDecorations.Baseline);
                    TextoFormatadoInferior.SetTextDecorations(TextDecorations.Baseline);
                }
                else if (Tachado)
                {
                    TextoFormatado.SetTextDecorations(TextDecorations.Strikethrough);
                    TextoFormatadoSuperior.SetTextDecorations(TextDecorations.Strikethrough);
                    TextoFormatadoInferior.SetTextDecorations(TextDecorations.Strikethrough);
                }

                // Unlisted values fall to the default left alignment here too.
                switch (Alinhamento)
                {
                    case Entities.Alinhamento.Esquerda:
                    default:
                        TextoFormatado.TextAlignment = TextAlignment.Left;
                        TextoFormatadoSuperior.TextAlignment = TextAlignment.Left;
                        TextoFormatadoInferior.TextAlignment = TextAlignment.Left;
                        break;
                    case Entities.Alinhamento.Centralizado:
                        TextoFormatado.TextAlignment = TextAlignment.Center;
                        TextoFormatadoSuperior.TextAlignment = TextAlignment.Center;
                        TextoFormatadoInferior.TextAlignment = TextAlignment.Center;
                        break;
                    case Entities.Alinhamento.Direita:
                        TextoFormatado.TextAlignment = TextAlignment.Right;
                        TextoFormatadoSuperior.TextAlignment = TextAlignment.Right;
                        TextoFormatadoInferior.TextAlignment = TextAlignment.Right;
                        break;
                }
            }

        }        

        #endregion Métodos
    }
}
