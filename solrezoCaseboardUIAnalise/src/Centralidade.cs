/*
 * Holds the centrality results shown for each entity of a graph view. MetodoCentralidade ties a
 * centrality group and a centrality value to a display name. Centralidade wraps one visual entity
 * and the list of entities linked to it, and keeps a raw and a normalized value for each of
 * sixteen metrics. Two read-only sums add up every raw value and every normalized value, so
 * callers must fill the metric properties before reading them.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Plain data holder that pairs a metric's group and identifier with the name used for it; it
    /// does no computing itself.
    /// </summary>
    public class MetodoCentralidade
    {
        public _solrezo.Caseboard.Entities.GrupoCentralidade Grupo { get; set; }
        public _solrezo.Caseboard.Entities.Centralidades Centralidade { get; set; }
        public string NomeMetodo { get; set; }
    }


    public class Centralidade
    {
        public EntidadeVisual EntidadeVisual { get; set; }
        /// <summary>
        /// Counts entries in EntidadesLigadas as they are, so an entity added twice counts twice;
        /// if the list is set to null, reading this throws.
        /// </summary>
        public int NumeroVizinhos
        {
            get
            {
                return EntidadesLigadas.Count;
            }
        }
        public string EtiquetaEntidade
        {
            get
            {
                // Needs EntidadeVisual and its Entidade to be set, or reading this throws a
                // NullReferenceException.
                return this.EntidadeVisual.Entidade.GetEtiqueta(true);
            }
        }

        /// <summary>
        /// Starts empty, so NumeroVizinhos reads 0 until neighbours are added.
        /// </summary>
        public List<EntidadeVisual> EntidadesLigadas { get; set; } = new List<EntidadeVisual>();

        /// <summary>
        /// Each metric has a raw and a normalized property; both default to 0, so a metric never
        /// set adds nothing to the sums below.
        /// </summary>
        public double Degree_Calculado { get; set; }
        public double Degree_Normalizado { get; set; }

        public double Closeness_Calculado { get; set; }
        public double Closeness_Normalizado { get; set; }

        public double PageRank_Calculado { get; set; }
        public double PageRank_Normalizado { get; set; }

        public double Eccentricity_Calculado { get; set; }
        public double Eccentricity_Normalizado { get; set; }

        public double Leverage_Calculado { get; set; }
        public double Leverage_Normalizado { get; set; }

        public double NeighborhoodCoreness_Calculado { get; set; }
        public double NeighborhoodCoreness_Normalizado { get; set; }

        public double NeighborhoodCorenessExtended_Calculado { get; set; }
        public double NeighborhoodCorenessExtended_Normalizado { get; set; }

        public double Betweenness_Calculado { get; set; }
        public double Betweenness_Normalizado { get; set; }

        public double Stress_Calculado { get; set; }
        public double Stress_Normalizado { get; set; }

        public double Information_Calculado { get; set; }
        public double Information_Normalizado { get; set; }

        public double Katz_Calculado { get; set; }
        public double Katz_Normalizado { get; set; }

        public double Neighborhood_Calculado { get; set; }
        public double Neighborhood_Normalizado { get; set; }

        public double Eigenvector_Calculado { get; set; }
        public double Eigenvector_Normalizado { get; set; }

        public double Subgraph_Calculado { get; set; }
        public double Subgraph_Normalizado { get; set; }

        public double Functional_Calculado { get; set; }
        public double Functional_Normalizado { get; set; }

        public double KShell_Calculado { get; set; }
        public double KShell_Normalizado { get; set; }

        public double SomaDasMetricasCalculadas
        {
            get
            {
                // Adds all sixteen raw values, then rounds only the total to three decimals with
                // Math.Round's default to-even rule, e.g. 0.1234 + 0.5 = 0.6234 gives 0.623.
                return Math.Round(Degree_Calculado + Closeness_Calculado + PageRank_Calculado + Eccentricity_Calculado +
                    Leverage_Calculado + NeighborhoodCoreness_Calculado + NeighborhoodCorenessExtended_Calculado +
                    Betweenness_Calculado + Stress_Calculado + Information_Calculado + Katz_Calculado + Neighborhood_Calculado +
                    Eigenvector_Calculado + Subgraph_Calculado + Functional_Calculado + KShell_Calculado, 3);
            }
        }

        public double SomaDasMetricasNormalizadas
        {
            get
            {
                // Same sixteen-term sum and rounding as above, over the normalized values; the
                // stored values themselves stay unrounded.
                return Math.Round(Degree_Normalizado + Closeness_Normalizado + PageRank_Normalizado + Eccentricity_Normalizado +
                    Leverage_Normalizado + NeighborhoodCoreness_Normalizado + NeighborhoodCorenessExtended_Normalizado +
                    Betweenness_Normalizado + Stress_Normalizado + Information_Normalizado + Katz_Normalizado + Neighborhood_Normalizado +
                    Eigenvector_Normalizado + Subgraph_Normalizado + Functional_Normalizado + KShell_Normalizado, 3);
            }
        }

    }
}
