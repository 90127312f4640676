/*
 * Holds one chart point: a label, its count, and the brush that the bar chart binds as that
 * segment's color.
 */
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemGraficoConsulta
    {
        public string Item { get; set; }
        public int Count { get; set; }

        public SolidColorBrush Cor { get; set; }

        public ItemGraficoConsulta() { }
    }
}
