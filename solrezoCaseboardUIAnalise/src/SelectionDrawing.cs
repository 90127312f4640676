/*
 * Draws a dashed gray selection rectangle. Desenhar stores two corners and requests a redraw,
 * OnRender draws the rectangle unless it has been hidden, Apagar hides it and resets both corners
 * to the origin, and GetRect returns the same rectangle, which is zero-sized after Apagar.
 */
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class SelectionDrawing : UIElement
    {
        private Point _pontoInicial;
        private Point _pontoFinal;
        private bool _apagar;
        private readonly Pen _pen = new(Brushes.Gray, 1);

        public SelectionDrawing()
        {
            _pen.DashStyle = DashStyles.Dash;
            // The dash style has to be set before Freeze, because a frozen pen can no longer be
            // modified.
            _pen.Freeze();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!_apagar)
            {
                // Rect built from two points normalizes them, so dragging in any direction yields
                // a positive-size rectangle.
                drawingContext.DrawRectangle(Brushes.Transparent, _pen, new Rect(_pontoInicial, _pontoFinal));
            }
        }

        public void Desenhar(Point pontoInicial, Point pontoFinal)
        {
            _apagar = false;
            _pontoInicial = pontoInicial;
            _pontoFinal = pontoFinal;
            InvalidateVisual();
        }

        public void Apagar()
        {
            _apagar = true;
            _pontoInicial = new Point(0, 0);
            _pontoFinal = new Point(0, 0);
            InvalidateVisual();
        }

        public Rect GetRect()
        {
            return new Rect(_pontoInicial, _pontoFinal);
        }
    }
}
