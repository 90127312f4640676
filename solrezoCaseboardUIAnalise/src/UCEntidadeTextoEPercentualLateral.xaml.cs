/*
 * Shows one similar entity as a side row: its icon, a bar and a percentage for its similarity
 * coloured by band, and a rich text box listing its label fields. All of it is set once in the
 * constructor from the EntidadeSemelhante passed in.
 */
using _solrezo.Caseboard.Entities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCEntidadeTextoEPercentualLateral : UserControl
    {
        #region Propriedades
        public double Percentual { get; set; }
        public EntidadeVisual EntidadeVisual { get; set; }
        #endregion

        public UCEntidadeTextoEPercentualLateral(EntidadeSemelhante entidadeSemelhante)
        {
            InitializeComponent();
            EntidadeVisual = entidadeSemelhante.EntidadeVisual;
            Percentual = entidadeSemelhante.PercentualDeSemelhanca;
            imgIcone.Source = EntidadeVisual.ImagemExibicao;
            // The inner bar keeps its designed height scaled by the fraction, so 0.45 gives 45% of
            // it. The text rounds Percentual * 100 to no decimals, so 0.756 shows 76%.
            this.grPercentualInterno.Height *= this.Percentual;
            this.txtPercentual.Text = (Percentual * 100).ToString("0") + "%";
            // Bands are tested from the lowest up: below 0.3 red, below 0.6 gold, below 0.8
            // yellow-green, else green. Exactly 0.6 therefore falls into yellow-green.
            if (Percentual < 0.3)
            {
                this.bdPercentual.BorderBrush = Brushes.IndianRed;
                this.grPercentualInterno.Background = Brushes.IndianRed;
            }
            else if (Percentual < 0.6)
            {
                this.bdPercentual.BorderBrush = Brushes.Gold;
                this.grPercentualInterno.Background = Brushes.Gold;
            }
            else if (Percentual < 0.8)
            {
                this.bdPercentual.BorderBrush = Brushes.YellowGreen;
                this.grPercentualInterno.Background = Brushes.YellowGreen;
            }
            else
            {
                this.bdPercentual.BorderBrush = Brushes.Green;
                this.grPercentualInterno.Background = Brushes.Green;
            }
            //carrega o texto
            this.rtbTexto.SelectAll();
            this.rtbTexto.Selection.Text = "";
            // Pairs with a null or empty valor are skipped. Every other pair becomes a tightly
            // spaced paragraph with its rotulo in bold before the value.
            foreach (var rotuloTexto in entidadeSemelhante.ValoresEtiquetaVisualizacao)
            {
                if (!string.IsNullOrEmpty(rotuloTexto.valor))
                {
                    Paragraph paragraph = new Paragraph();
                    paragraph.LineHeight = 3;
                    paragraph.Inlines.Add(new Bold(new Run(rotuloTexto.rotulo + ": ")));
                    paragraph.Inlines.Add(new Run(rotuloTexto.valor));
                    this.rtbTexto.Document.Blocks.Add(paragraph);
                }
            }
        }
    }
}
