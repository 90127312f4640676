/*
 * Groups the visual entities and links that share one value, with a brush and display settings
 * chosen from fixed option lists.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class Homofilia
    {
        public string Valor { get; set; }
        /// <summary>
        /// Recomputed on every read from both lists and never stored: three entities and two links
        /// give 5.
        /// </summary>
        public int Ocorrencias { get { return EntidadesVisuais.Count + LigacoesVisuais.Count; } }
        public System.Windows.Media.Brush Cor { get; set; }

        public List<EntidadeVisual> EntidadesVisuais { get; set; } = new List<EntidadeVisual>();
        public List<LigacaoVisual> LigacoesVisuais { get; set; } = new List<LigacaoVisual>();

        public bool? Ativo { get; set; } = true;
        public string Proporcao { get; set; } = "1.0";
        public int Espessura { get; set; } = 1;
        /// <summary>
        /// The defaults Proporcao "1.0" and Espessura 1 are both entries of these option lists.
        /// </summary>
        public List<string> Proporcoes { get; set; } = new List<string>() { "0.25", "0.5", "0.75", "1.0", "1.25", "1.5", "1.75", "2.0" };
        public List<int> Espessuras { get; set; } = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
    }
}
