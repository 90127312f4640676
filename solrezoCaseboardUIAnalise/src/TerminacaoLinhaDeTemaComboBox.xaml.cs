/*
 * Fills this control's own cbEstilosLinha with the same five line styles as EstiloLinhaComboBox,
 * using the EstiloDeLinha item type declared beside that control in this namespace.
 * CarregarLinhas, CriarLinhas and CriarStroke repeat that control's code. A change to the list or
 * to a dash pattern in one control needs the same change in the other, or the two boxes will no
 * longer match.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for TerminacaoLinhaDeTemaComboBox.xaml
    /// </summary>
    public partial class TerminacaoLinhaDeTemaComboBox : UserControl
    {
        public TerminacaoLinhaDeTemaComboBox()
        {
            InitializeComponent();
            this.cbEstilosLinha.ItemsSource = this.CarregarLinhas();

        }

        /// <summary>
        /// The order of the Add calls sets the display order. The solid line comes first with an
        /// empty dash array, followed by the four dashed styles.
        /// </summary>
        public ObservableCollection<EstiloDeLinha> CarregarLinhas()

        {
            ObservableCollection<EstiloDeLinha> linhas = new ObservableCollection<EstiloDeLinha>();
            linhas.Add(new EstiloDeLinha("LinhaCheia", CriarLinhas(new Point(5, 12), new Point(120, 12)), CriarStroke(new double[] { }), EstiloLinha.LinhaCheia));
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
            pathFigure.Segments.Add(new LineSegment(pontoFinal, true));
            linha.Figures.Add(pathFigure);
            return linha;
        }

        /// <summary>
        /// Returns a new collection on each call, so no two items share one dash array instance.
        /// </summary>
        public DoubleCollection CriarStroke(double[] valores)
        {
            DoubleCollection strokes = new DoubleCollection();
            foreach (var valor in valores)
            {
                strokes.Add(valor);
            };
            return strokes;
        }


    }



}
