/*
 * Keeps the chart editing canvas laid out and decorated. It shows a "drag here" placeholder in the
 * middle of the canvas while the canvas is otherwise empty. For a chart it draws, and later
 * strips, two translucent triangles split by a diagonal line, plus X and Y drop targets. Other
 * helpers mark the current chart as selected, keep a chart's size and position inside the canvas,
 * and find the visual under a point. The triangle polygons are shared fields reused for every
 * chart, so they need to come out of one chart's grid before they are added to another's, because
 * a WPF element can have only one parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise;
public partial class GraficoMain : Syncfusion.Windows.Shared.ChromelessWindow
{
    #region Métodos
    #region Métodos Independentes da Tela/Controle

    #region Auxiliares
    //Alocação do texto "Arraste os dados daqui" no centro do grafico inicial
    private void AlocarArrasteAqui()
    {
        try
        {
            // The placeholder is removed first so the child count ignores it. It is added back
            // only when no other child remains, so it disappears as soon as a chart sits on the
            // canvas.
            cnvAreaGraficos.Children.Remove(ucArrasteAqui);
            if (cnvAreaGraficos.Children.Count == 0)
            {
                // Example: a 800x600 canvas with a 200x100 placeholder puts it at left 300, top
                // 250. Before the first layout pass both ActualWidth values are 0.
                double CentroX = cnvAreaGraficos.ActualWidth / 2;
                double CentroY = cnvAreaGraficos.ActualHeight / 2;
                Canvas.SetLeft(ucArrasteAqui, CentroX - (ucArrasteAqui.ActualWidth / 2));
                Canvas.SetTop(ucArrasteAqui, CentroY - (ucArrasteAqui.ActualHeight / 2));
                cnvAreaGraficos.Children.Add(ucArrasteAqui);
            }
        }
        catch { }
    }
    //Crição dos eixos X e Y
    private void CriarPoligonosXYNoGrafico(UCGrafico ucGrafico)
    {
        try
        {
            // Without a selected tree item, nothing is drawn.
            if (ucGrafico != null && tviSelecionado != null)
            {
                // The upper-left triangle uses corners (0,0), (w-1,0) and (0,h-1). The X polygon
                // below covers the lower-right triangle, so together they split the chart along
                // the diagonal. Points are cleared because the same polygon objects are reused.
                PoligonoEixoY.Points.Clear();
                PoligonoEixoY.Points.Add(new Point(0, 0));
                PoligonoEixoY.Points.Add(new Point(ucGrafico.ActualWidth - 1, 0));
                PoligonoEixoY.Points.Add(new Point(0, ucGrafico.ActualHeight - 1));
                PoligonoEixoY.Fill = System.Windows.Media.Brushes.White;
                PoligonoEixoY.Opacity = 0.6;
                ucGrafico.grdPrincipal.Children.Add(PoligonoEixoY);

                PoligonoEixoX.Points.Clear();
                PoligonoEixoX.Points.Add(new Point(ucGrafico.ActualWidth, 0));
                PoligonoEixoX.Points.Add(new Point(ucGrafico.ActualWidth, ucGrafico.ActualHeight));
                PoligonoEixoX.Points.Add(new Point(0, ucGrafico.ActualHeight));
                PoligonoEixoX.Fill = System.Windows.Media.Brushes.White;
                PoligonoEixoX.Opacity = 0.6;
                ucGrafico.grdPrincipal.Children.Add(PoligonoEixoX);

                // Runs from the bottom-left to the top-right corner, tracing the border shared by
                // the two triangles.
                Line linha = new Line();
                linha.X1 = 0;
                linha.X2 = ucGrafico.ActualWidth;
                linha.Y1 = ucGrafico.ActualHeight;
                linha.Y2 = 0;
                linha.Stroke = System.Windows.Media.Brushes.Gray;
                linha.StrokeThickness = 2;
                linha.Opacity = 0.6;
                ucGrafico.grdPrincipal.Children.Add(linha);

                // Each target is a quarter of the chart's size. Example: a 400x300 chart gives a
                // 100x75 target with a 25x25 image, offset about 57 and 43 from the top-left.
                UCArrasteAqui ucArrasteAquiY = new UCArrasteAqui(Lang.Label("Eixo_Y"), null);
                ucArrasteAquiY.Width = ucGrafico.ActualWidth / 4;
                ucArrasteAquiY.Height = ucGrafico.ActualHeight / 4;
                ucArrasteAquiY.img.Width = ucArrasteAquiY.Height / 3;
                ucArrasteAquiY.img.Height = ucArrasteAquiY.Height / 3;
                ucArrasteAquiY.Opacity = 1;
                ucArrasteAquiY.Margin = new Thickness((ucGrafico.ActualWidth / 7), (ucGrafico.ActualHeight / 7), 0, 0);
                ucArrasteAquiY.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                ucArrasteAquiY.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                ucGrafico.grdPrincipal.Children.Add(ucArrasteAquiY);

                UCArrasteAqui ucArrasteAquiX = new UCArrasteAqui(Lang.Label("Eixo_X"), null);
                ucArrasteAquiX.Width = ucGrafico.ActualWidth / 4;
                ucArrasteAquiX.Height = ucGrafico.ActualHeight / 4;
                ucArrasteAquiX.img.Width = ucArrasteAquiY.Height / 3;
                ucArrasteAquiX.img.Height = ucArrasteAquiY.Height / 3;
                ucArrasteAquiX.Opacity = 1;
                // Anchored to the bottom-right corner, inset by an eighth of the chart's width and
                // height, so it sits in the lower-right triangle.
                ucArrasteAquiX.Margin = new Thickness(0, 0, (ucGrafico.ActualWidth / 8), (ucGrafico.ActualHeight / 8));
                ucArrasteAquiX.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                ucArrasteAquiX.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                ucGrafico.grdPrincipal.Children.Add(ucArrasteAquiX);
            }
        }
        catch { }
    }
    private void RemoverPoligonosXYGrafico(UCGrafico ucGrafico)
    {
        if (ucGrafico == null)
            return;
        try
        {
            // Removes every Polygon, UCArrasteAqui and Line in the grid, not only those added for
            // the axes. ToList takes a snapshot so the children collection is not changed while it
            // is being enumerated. Each kind has its own try so one failure does not skip the
            // rest.
            foreach (Polygon? pol in ucGrafico.grdPrincipal.Children.OfType<Polygon>().ToList())
            {
                ucGrafico.grdPrincipal.Children.Remove(pol);
            }
        }
        catch { }
        try
        {
            foreach (UCArrasteAqui? arrasteaqui in ucGrafico.grdPrincipal.Children.OfType<UCArrasteAqui>().ToList())
            {
                ucGrafico.grdPrincipal.Children.Remove(arrasteaqui);
            }
        }
        catch { }
        try
        {
            List<Line> linhas = ucGrafico.grdPrincipal.Children.OfType<Line>().ToList();
            foreach (Line? line in linhas)
            {
                ucGrafico.grdPrincipal.Children.Remove(line);
            }
        }
        catch { }
    }
    private void SelecionarGrafico()
    {
        // Expects GraficoSelecionado to be set already; only the border and the flag change here.
        GraficoSelecionado.BorderBrush = Application.Current.Resources["AzulEscuroCaseboard"] as Brush;
        GraficoSelecionado.Selecionado = true;
    }
    private void TesteMaximosDoCanvas(UCGrafico ucGrafico)
    {
        // Uses the larger of the requested and rendered size, so a chart that has just been
        // resized is still measured correctly.
        double height = Math.Max(ucGrafico.Height, ucGrafico.ActualHeight);
        double width = Math.Max(ucGrafico.Width, ucGrafico.ActualWidth);
        // Evitar que ultrapasse a área de edição para a direita e para baixo
        if (height >= cnvAreaGraficos.ActualHeight)
        {
            Canvas.SetTop(ucGrafico, 2);
            ucGrafico.Height = cnvAreaGraficos.ActualHeight - 4;
            height = ucGrafico.Height;
        }
        if (width >= cnvAreaGraficos.ActualWidth)
        {
            Canvas.SetLeft(ucGrafico, 2);
            ucGrafico.Width = cnvAreaGraficos.ActualWidth - 4;
            width = ucGrafico.Width;
        }
        // Evitar que ultrapasse para cima e para a esquerda
        if (Canvas.GetTop(ucGrafico) < 2)
        {
            Canvas.SetTop(ucGrafico, 2);
        }

        if (Canvas.GetLeft(ucGrafico) < 2)
        {
            Canvas.SetLeft(ucGrafico, 2);
        }

        // Pulls the chart back from the bottom edge. Example: canvas 600, height 200, top 450
        // gives top 396.
        if (Canvas.GetTop(ucGrafico) + height >= cnvAreaGraficos.ActualHeight)
        {
            Canvas.SetTop(ucGrafico, cnvAreaGraficos.ActualHeight - height - 4); // Altura da área de edição menos a altura do grafico
        }
        // The right side keeps a 30-unit gap. Example: canvas 800, width 300, left 600 gives left
        // 470.
        if (Canvas.GetLeft(ucGrafico) + width >= cnvAreaGraficos.ActualWidth)
        {
            Canvas.SetLeft(ucGrafico, cnvAreaGraficos.ActualWidth - width - 30); // Largura da área de edição menos a largura do grafico
        }
    }
    //Methodo para recuperar o objeto de um Canvas
    private DependencyObject GetItemVisual(Canvas canvas, Point ponto)
    {
        // The point is in canvas coordinates, and the result is the topmost visual hit, which can
        // be a nested part of a chart rather than the chart itself.
        return VisualTreeHelper.HitTest(canvas, ponto).VisualHit;
    }
    #endregion
    #endregion
    #endregion
}
