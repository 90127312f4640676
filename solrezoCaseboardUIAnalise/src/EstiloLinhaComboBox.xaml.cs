/*
 * Builds the list of line styles for this control's combo box and defines the item type that list
 * holds. The constructor fills cbEstilosLinha from CarregarLinhas. Each of the five EstiloDeLinha
 * items pairs a display name and an EstiloLinha value with a preview geometry from CriarLinhas and
 * a dash pattern from CriarStroke.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EstiloLinhaComboBox.xaml
    /// </summary>
    public partial class EstiloLinhaComboBox : UserControl
    {
        public EstiloLinhaComboBox()
        {
            InitializeComponent();
            this.cbEstilosLinha.ItemsSource = this.CarregarLinhas();
        }

        public ObservableCollection<EstiloDeLinha> CarregarLinhas()

        {
            ObservableCollection<EstiloDeLinha> linhas = new ObservableCollection<EstiloDeLinha>();
            linhas.Add(new EstiloDeLinha("LinhaCheia", CriarLinhas(new Point(5, 12), new Point(120, 12)), CriarStroke(new double[] { }),EstiloLinha.LinhaCheia));
            linhas.Add(new EstiloDeLinha("Tracejado", CriarLinhas(new Point(5, 12), new Point(120, 12)), CriarStroke(new double[] { 5, 6 }), EstiloLinha.Tracejado));
            linhas.Add(new EstiloDeLinha("Pontilhado", CriarLinhas(new Point(5, 12), new Point(120, 12)), CriarStroke(new double[] { 2, 5 }), EstiloLinha.Pontilhado));
            linhas.Add(new EstiloDeLinha("PontoTracoPonto", CriarLinhas(new Point(5, 12), new Point(120, 12)), CriarStroke(new double[] { 4, 2, 2 }), EstiloLinha.PontoTracoPonto));
            linhas.Add(new EstiloDeLinha("TracoPonto", CriarLinhas(new Point(5, 12), new Point(120, 12)), CriarStroke(new double[] { 8, 8, 2, 2 }), EstiloLinha.TracoPonto));
            return linhas;
        }

        public PathGeometry CriarLinhas(Point pontoInicial, Point pontoFinal)
        {
            PathGeometry linha = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = pontoInicial;
            // The true flag makes the segment stroked, so the dash pattern shows when the geometry
            // is drawn.
            pathFigure.Segments.Add(new LineSegment(pontoFinal, true));
            linha.Figures.Add(pathFigure);
            return linha;
        }

        public System.Windows.Media.DoubleCollection CriarStroke(double[] valores)
        {
            System.Windows.Media.DoubleCollection strokes = new System.Windows.Media.DoubleCollection();
            // Copies the values in order. A null array would throw as soon as the loop starts.
            foreach (var valor in valores)
            {
                strokes.Add(valor);
            };
            return strokes;
        }
    }

    /// <summary>
    /// Item type for the line-style combo boxes. NomeLinha is the display text, DesenhoLinha and
    /// StrokeDashArray feed the preview, and EstiloLinha carries the matching value.
    /// </summary>
    public class EstiloDeLinha
    {
        public PathGeometry DesenhoLinha { get; set; }

        public string NomeLinha { get; set; }

        public System.Windows.Media.DoubleCollection StrokeDashArray { get; set; }
        public EstiloLinha EstiloLinha { get; set; }

        public EstiloDeLinha(string nomeLinha, PathGeometry desenhoLinha, System.Windows.Media.DoubleCollection strokeDashArray, EstiloLinha estiloLinha)
        {
            DesenhoLinha = desenhoLinha;
            this.NomeLinha = nomeLinha;
            this.StrokeDashArray = strokeDashArray;
            this.EstiloLinha = estiloLinha;
        }
    }

}
