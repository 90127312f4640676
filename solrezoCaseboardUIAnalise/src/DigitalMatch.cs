/*
 * Pans and zooms the canvas through a single MatrixTransform used as its RenderTransform, and
 * reports the result to a hosting ScrollViewer through IScrollInfo. Dragging with the left button
 * pans, and Ctrl+wheel zooms in steps about the pointer. Shift+wheel scrolls sideways and the
 * plain wheel scrolls vertically. Each matrix change in the input handlers and in Scroll is
 * followed by CalcularQuadradoImaginarioEInvalidaScroll, which recomputes the scrollable extent
 * and asks the ScrollOwner to refresh. The offsets reported to the owner are the negated matrix
 * translation.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    class DigitalMatch : Canvas, System.Windows.Controls.Primitives.IScrollInfo
    {

        public DigitalMatch()
        {
            Loaded += new RoutedEventHandler(ImageViewer_Loaded);
        }
        private void ImageViewer_Loaded(object sender, RoutedEventArgs e)
        {
            IniciarControle();
        }
        private void IniciarControle()
        {
            // Until Loaded runs, the transform is not attached, so matrix changes made earlier
            // have no visible effect.
            RenderTransform = MatrixTransform;
        }
        /// <summary>
        /// Returns false when the scaled content is below 420 in both directions; line scrolling
        /// and zooming out stop then.
        /// </summary>
        private bool ValidaSeAcaoPodeSerExecutada()
        {
            // Both sizes use M11 because every zoom scales both axes by the same factor. For
            // example, 600 by 500 at scale 0.5 gives 300 by 250, both under 420, so the action is
            // refused.
            double larguraImagemOriginal = this.ActualWidth * (double)MatrixTransform.Matrix.M11;
            double alturaImagemOriginal = this.ActualHeight * (double)MatrixTransform.Matrix.M11;

            if (larguraImagemOriginal < 420 && alturaImagemOriginal < 420)
                return false;
            return true;

        }
        private void Scroll(double xOffset, double yOffset)
        {
            Matrix matrix = MatrixTransform.Matrix;
            // The translation is negated, so a positive xOffset moves the content left and raises
            // HorizontalOffset by the same amount. Scroll(10, 0) turns OffsetX -50 into -60, which
            // means HorizontalOffset goes from 50 to 60.
            matrix.Translate(-(double)xOffset, -(double)yOffset);
            MatrixTransform.Matrix = matrix;

            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (IsMouseCaptured)
                {
                    Matrix matrix = MatrixTransform.Matrix;

                    Point point = e.GetPosition(this);
                    // The start point moves on every event, so each translation is only the step
                    // since the previous move, not the total since the button went down.
                    Vector difference = point - _pontoInicialMovimentacao;
                    _pontoInicialMovimentacao = point;

                    if (Math.Round(matrix.M11, 2) <= 0.1)
                    {
                        CalcularPercentualZoom(matrix.M11 + 0.01);
                    }
                    else if (Math.Round(matrix.M11, 2) <= 2.5)
                    {
                        CalcularPercentualZoom(matrix.M11 + 0.1);
                    }
                    else
                    {
                        CalcularPercentualZoom(matrix.M11 + 0.3);
                    }


                    // Translating by the pointer delta in screen units makes the content follow
                    // the pointer one to one at any zoom level.
                    matrix.Translate(difference.X, difference.Y);
                    MatrixTransform.Matrix = matrix;

                    CalcularQuadradoImaginarioEInvalidaScroll();
                }
                else
                    PontoAtualMouse = e.GetPosition(this);
                e.Handled = true;
                base.OnMouseMove(e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                this.Focus();
                _pontoMouseLeftButtonDown = e.GetPosition(this);
                _pontoInicialMovimentacao = _pontoMouseLeftButtonDown;
                // Capturing the mouse keeps move events coming while the pointer is outside the
                // canvas. IsMouseCaptured is what makes OnMouseMove pan until the button is
                // released.
                CaptureMouse();
                e.Handled = true;
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                e.GetPosition(this);
                ReleaseMouseCapture();
                e.Handled = true;
                base.OnMouseLeftButtonUp(e);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            try
            {
                base.OnMouseWheel(e);
                // The modifiers must match exactly, so Ctrl+Shift+wheel falls through to plain
                // vertical scrolling.
                if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control)
                {
                    Point position = e.MouseDevice.GetPosition(this);
                    Matrix matrix = MatrixTransform.Matrix;

                    double zoom;
                    if (e.Delta > 0)
                    {
                        // The step grows with the current scale, after rounding to two decimals:
                        // 0.01 up to scale 0.1, 0.1 up to 2.5, and 0.3 above that. At scale 1.0,
                        // one notch up targets 1.1, and CalcularPercentualZoom returns the factor
                        // 1.1.
                        if (Math.Round(matrix.M11, 2) <= 0.1)
                        {
                            zoom = CalcularPercentualZoom(matrix.M11 + 0.01);
                        }
                        else if (Math.Round(matrix.M11, 2) <= 2.5)
                        {
                            zoom = CalcularPercentualZoom(matrix.M11 + 0.1);
                        }
                        else
                        {
                            zoom = CalcularPercentualZoom(matrix.M11 + 0.3);
                        }
                    }
                    else
                    {
                        // Zooming out stops completely while the scaled canvas is under 420 in
                        // both directions, even before the 0.01 floor is reached.
                        if (!ValidaSeAcaoPodeSerExecutada())
                            return;
                        if (Math.Round(matrix.M11, 2) <= 0.1)
                        {
                            zoom = CalcularPercentualZoom(matrix.M11 - 0.01);
                        }
                        else if (Math.Round(matrix.M11, 2) <= 2.5)
                        {
                            zoom = CalcularPercentualZoom(matrix.M11 - 0.1);
                        }
                        else
                        {
                            zoom = CalcularPercentualZoom(matrix.M11 - 0.3);
                        }

                    }
                    // The scale center is the pointer position converted back into unscaled canvas
                    // coordinates, so that point stays under the pointer. With OffsetX 0, scale 1
                    // and the pointer at x 200, the center is 200, and it still maps to 200 after
                    // scaling.
                    matrix.ScaleAtPrepend(zoom, zoom, (position.X - MatrixTransform.Matrix.OffsetX) / MatrixTransform.Matrix.M11, (position.Y - MatrixTransform.Matrix.OffsetY) / MatrixTransform.Matrix.M11);

                    MatrixTransform.Matrix = matrix;

                    CalcularQuadradoImaginarioEInvalidaScroll();
                }
                else if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    // Each notch scrolls two line steps, 20 units in total. A positive Delta goes
                    // left and anything else goes right.
                    if (e.Delta > 0)
                    {
                        LineLeft();
                        LineLeft();
                    }
                    else
                    {
                        LineRight();
                        LineRight();
                    }
                }
                else
                {
                    if (e.Delta > 0)
                    {
                        LineUp();
                        LineUp();
                    }
                    else
                    {
                        LineDown();
                        LineDown();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }
        /// <summary>
        /// The extent is the size stored by CalcularQuadradoImaginarioEInvalidaScroll. The offsets
        /// are the negated translation, so content moved left by 50 reports a HorizontalOffset of
        /// 50.
        /// </summary>
        public double ExtentHeight => _quadradoImaginario.Height;
        public double ExtentWidth => _quadradoImaginario.Width;
        public double HorizontalOffset => -MatrixTransform.Matrix.OffsetX;
        public ScrollViewer ScrollOwner { get; set; }
        public double VerticalOffset => -MatrixTransform.Matrix.OffsetY;
        public double ViewportHeight => this.ActualHeight;
        public double ViewportWidth => this.ActualWidth;

        public void LineDown()
        {
            if (!ValidaSeAcaoPodeSerExecutada())
                return;
            // Line steps move 10 units and are refused while the scaled canvas is small.
            Scroll(0, 10);
        }
        public void LineLeft()
        {
            if (!ValidaSeAcaoPodeSerExecutada())
                return;
            Scroll(-10, 0);


        }
        public void LineRight()
        {
            if (!ValidaSeAcaoPodeSerExecutada())
                return;
            Scroll(10, 0);


        }
        public void LineUp()
        {
            if (!ValidaSeAcaoPodeSerExecutada())
                return;
            Scroll(0, -10);
        }

        /// <summary>
        /// Returns the rectangle unchanged, so a request to bring a child into view causes no
        /// scrolling.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return rectangle;
        }

        public void MouseWheelDown()
        {
            if (!ValidaSeAcaoPodeSerExecutada())
                return;
            if ((System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift)))
                Scroll(0, 10);
        }

        public void MouseWheelLeft()
        {
            if (!ValidaSeAcaoPodeSerExecutada())
                return;
            if ((System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift)))
                Scroll(-10, 0);
        }

        public void MouseWheelRight()
        {
            if (!ValidaSeAcaoPodeSerExecutada())
                return;
            if ((System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(Key.RightShift)))
                Scroll(10, 0);
        }

        /// <summary>
        /// Scrolls up only when neither Ctrl nor Shift is held.
        /// </summary>
        public void MouseWheelUp()
        {
            if (!ValidaSeAcaoPodeSerExecutada())
                return;
            if (!(System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(Key.RightCtrl) || System.Windows.Input.Keyboard.IsKeyDown(Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(Key.RightShift)))
                Scroll(0, -10);
        }
        public void PageDown()
        {
            // Page steps move by a full viewport size and skip the small-content check that line
            // steps apply.
            Scroll(0, ViewportHeight);
        }

        public void PageLeft()
        {
            Scroll(-ViewportWidth, 0);
        }

        public void PageRight()
        {
            Scroll(ViewportWidth, 0);
        }

        public void PageUp()
        {
            Scroll(0, -ViewportHeight);
        }

        public void SetHorizontalOffset(double offset)
        {
            // Adding OffsetX turns the requested absolute offset into a step from the current one.
            // With HorizontalOffset 50 (OffsetX -50) and a request of 80, the step is 30, and
            // Scroll brings HorizontalOffset to 80. The step is capped at ExtentWidth minus
            // ViewportWidth.
            double x = Math.Min(offset + MatrixTransform.Matrix.OffsetX, ExtentWidth - ViewportWidth);
            Scroll(x, 0);
        }

        public void SetVerticalOffset(double offset)
        {
            // This is the same conversion as SetHorizontalOffset for the vertical axis, capped at
            // ExtentHeight minus ViewportHeight.
            double x = Math.Min(offset + MatrixTransform.Matrix.OffsetY, (ExtentHeight) - ViewportHeight);
            Scroll(0, x);

        }
        /// <summary>
        /// Calcula o percentual. Menor que 100% diminui
        /// </summary>
        public double CalcularPercentualZoom(double zoomPretendido)
        {
            Matrix matrix = MatrixTransform.Matrix;

            double zoom;
            // The result is a factor relative to the current scale, not a new scale. The target is
            // clamped to 0.01..8.0 and divided by M11, because both middle branches reduce to
            // zoomPretendido / M11. At M11 7.9, a target of 8.2 is clamped and gives 8.0 / 7.9,
            // about 1.0127, and a target equal to M11 gives 1.
            if (zoomPretendido > 8.0)
            {
                zoom = 8.0 / (double)matrix.M11;

            }
            else if (zoomPretendido < 0.01)
                zoom = 0.01 / (double)matrix.M11;
            else if (zoomPretendido > matrix.M11)
                zoom = (double)(matrix.M11 + (zoomPretendido - matrix.M11)) / (double)matrix.M11;
            else if (zoomPretendido < matrix.M11)
                zoom = (double)(matrix.M11 - ((double)matrix.M11 - zoomPretendido)) / (double)matrix.M11;
            else zoom = 1;

            return zoom;
        }

        public void RecentralizarImagem()
        {
            // Resets the matrix to scale 1 with no translation, so the canvas returns to its
            // untransformed position.
            Matrix matrix = MatrixTransform.Matrix;
            matrix.M11 = 1;
            matrix.M22 = 1;
            matrix.OffsetX = 0;
            matrix.OffsetY = 0;
            matrix.ScaleAtPrepend(1, 1, MatrixTransform.Matrix.OffsetX / MatrixTransform.Matrix.M11, MatrixTransform.Matrix.OffsetY / MatrixTransform.Matrix.M11);

            MatrixTransform.Matrix = matrix;

            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        public void CalcularQuadradoImaginarioEInvalidaScroll()
        {
            double width, height;

            // This is the canvas size after scaling, and the extent for each axis is chosen from
            // it and from the translation.
            double larguraImagemOriginal = this.ActualWidth * (double)MatrixTransform.Matrix.M11;
            double alturaImagemOriginal = this.ActualHeight * (double)MatrixTransform.Matrix.M11;

            // Each axis has four cases. Shifted negative and smaller than the viewport gives the
            // viewport plus the shift. Shifted negative and larger gives the scaled size. Fitting
            // inside the viewport gives 420 for small content, or otherwise one unit more than the
            // viewport. Any other case gives the shift plus the scaled size. For example, an
            // 800-wide canvas at scale 1.5 is 1200 wide, and with OffsetX -100 the extent is 1200.
            if (MatrixTransform.Matrix.OffsetX < 0 && larguraImagemOriginal < ViewportWidth)
                width = ViewportWidth + Math.Abs(MatrixTransform.Matrix.OffsetX);
            else if (MatrixTransform.Matrix.OffsetX < 0 && larguraImagemOriginal > ViewportWidth)
                width = larguraImagemOriginal;
            else if (Math.Abs(MatrixTransform.Matrix.OffsetX) + larguraImagemOriginal < ViewportWidth)
            {
                if (larguraImagemOriginal < 420)
                    width = 420;
                else
                    width = ViewportWidth + 1;
            }
            else width = Math.Abs(MatrixTransform.Matrix.OffsetX) + larguraImagemOriginal;



            if (MatrixTransform.Matrix.OffsetY < 0 && alturaImagemOriginal < ViewportHeight)
                height = ViewportHeight + Math.Abs(MatrixTransform.Matrix.OffsetY);
            else if (MatrixTransform.Matrix.OffsetY < 0 && alturaImagemOriginal > ViewportHeight)
                height = alturaImagemOriginal;
            else if (Math.Abs(MatrixTransform.Matrix.OffsetY) + alturaImagemOriginal < ViewportHeight)
            {
                if (alturaImagemOriginal < 420)
                    height = 420;
                else
                    height = ViewportHeight + 1;
            }
            else
                height = Math.Abs(MatrixTransform.Matrix.OffsetY) + alturaImagemOriginal;

            _quadradoImaginario = new Size(width, height);

            // With no owner there is nothing to notify. With one, the viewer reads the extent,
            // viewport and offsets again.
            if (!(ScrollOwner is null))
                ScrollOwner.InvalidateScrollInfo();

        }


        /// <summary>
        /// This single matrix drives rendering, panning, zooming and every IScrollInfo offset.
        /// Matrix is a value type, so each method edits a copy and must assign it back for the
        /// change to apply.
        /// </summary>
        private MatrixTransform MatrixTransform { get; set; } = new MatrixTransform();
        /// <summary>
        /// This is the scrollable extent, and only CalcularQuadradoImaginarioEInvalidaScroll
        /// updates it.
        /// </summary>
        private Size _quadradoImaginario;

        private Point _pontoMouseLeftButtonDown;
        /// <summary>
        /// Holds the pointer position from the previous drag event. It is reset when the button
        /// goes down.
        /// </summary>
        private Point _pontoInicialMovimentacao;
        private Point PontoAtualMouse;
        private Point PontoAnteriorMouse;


    }
}
