/*
 * Draws two small light-gray circular markers, vertically centred on the left and right sides of a
 * reference rectangle, into a WPF drawing context. The constructor stores the rectangle's origin
 * and size, and InserirAdornoLigacao picks the marker centres from TipoDaForma and then draws
 * them. The chosen centres are kept in the public fields CentroAdornoLeft and CentroAdornoRight
 * after drawing.
 */
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class AdornoLigacao : DrawingVisual
    {
        private Point _pontoDeReferencia;
        private Size _sizeReferencia;
        public Point CentroAdornoLeft;
        public Point CentroAdornoRight;
        public readonly Size RaioMarcador = new Size(5.5, 5.5);
        /// <summary>
        /// The pen is transparent, so the 0.5 outline is drawn but not visible and only the gray
        /// fill shows.
        /// </summary>
        private Pen _pen = new Pen(Brushes.Transparent, .5);
        public string TipoDaForma = "";       
        public AdornoLigacao(Point pontoDeReferencia, Size sizeReferencia)
        {
            _pontoDeReferencia = pontoDeReferencia;
            _sizeReferencia = sizeReferencia;
        }
         public void InserirAdornoLigacao(DrawingContext drawingContext)
         {
            // Any TipoDaForma other than empty or "Triangulo" matches neither branch, so the
            // centres keep their previous values, which start at (0,0).
            if(string.IsNullOrEmpty(TipoDaForma))
            {
                // Each centre lies half a marker radius outside the edge, at mid-height; for
                // origin (100,50) and size 80x40 the centres are (97.25,70) and (182.75,70).
                CentroAdornoLeft = new Point(_pontoDeReferencia.X - (RaioMarcador.Width / 2), _pontoDeReferencia.Y + (_sizeReferencia.Height / 2));
                CentroAdornoRight = new Point(_pontoDeReferencia.X + _sizeReferencia.Width + (RaioMarcador.Width / 2), _pontoDeReferencia.Y + (_sizeReferencia.Height / 2));
            }
            if (TipoDaForma == "Triangulo")
            {
                // For a triangle, the markers move a quarter of the width inward; with the same
                // 80x40 box the centres become (117.25,70) and (162.75,70).
                CentroAdornoLeft = new Point(_pontoDeReferencia.X + (_sizeReferencia.Width / 4) - (RaioMarcador.Width / 2), _pontoDeReferencia.Y + (_sizeReferencia.Height / 2));
                CentroAdornoRight = new Point(_pontoDeReferencia.X + _sizeReferencia.Width - (_sizeReferencia.Width / 4) + (RaioMarcador.Width / 2), _pontoDeReferencia.Y + (_sizeReferencia.Height / 2));
            }
            //desenha o marcardor
            drawingContext.DrawEllipse(Brushes.LightGray, _pen, CentroAdornoLeft, RaioMarcador.Height, RaioMarcador.Width);
            drawingContext.DrawEllipse(Brushes.LightGray, _pen, CentroAdornoRight, RaioMarcador.Height, RaioMarcador.Width);
         }        
    }
}
