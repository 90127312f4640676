/*
 * Plain data holders for central-entity analysis. NucleoCentral keeps one entity with its linked
 * entities and its calculated and normalised degree and eigenvector scores. Nucleo groups entities
 * under a name together with a scale and a colour.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class NucleoCentral
    {
        public EntidadeVisual EntidadeVisual { get; set; }
        /// <summary>
        /// Read from EntidadesLigadas on each access, so it follows any change to that list.
        /// </summary>
        public int NumeroVizinhos { get => EntidadesLigadas.Count; }
        public string EtiquetaEntidade => EntidadeVisual.Entidade.GetEtiqueta();
        public List<EntidadeVisual> EntidadesLigadas { get; set; } = new List<EntidadeVisual>();
        public double Degree_Calculado { get; set; }
        public double Degree_Normalizado { get; set; }
        public double Eigenvector_Calculado { get; set; }
        public double Eigenvector_Normalizado { get; set; }
        public TipoNucleoCentral TipoNucleoCentral { get; set; }
    }

    /// <summary>
    /// Classe auxiliar para setar a proporção e cor de identificação do núcleo
    /// </summary>
    public class Nucleo
    {
        public string NomeGrupo { get; set; }
        public List<EntidadeVisual> EntidadesVisuais { get; set; } = new List<EntidadeVisual>(); 
        public int ContagemEntidades { get => EntidadesVisuais.Count; }
        public string Proporcao { get; set; } = "1.0";
        /// <summary>
        /// Proporcao is stored as text and defaults to "1.0", one of these choices; nothing here
        /// keeps it within this list.
        /// </summary>
        public List<string> Proporcoes { get; set; } = new List<string>() { "0.25", "0.5", "0.75", "1.0", "1.25", "1.5", "1.75", "2.0" };
        public Brush Cor { get; set; }
    }
}
