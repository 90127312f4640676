/*
 * Names sixteen graph centrality measures, Degree through PageRank; implicit values run from 0 to
 * 15 in declaration order.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum Centralidades
    {
        Degree,
        Closeness,
        Betweenness,
        Eccentricity,
        Information,
        Stress,
        Eigenvector,
        Katz,
        Subgraph,
        Functional,
        Leverage,
        KShell,
        Neighborhood,
        NeighborhoodCoreness,
        NeighborhoodCorenessExtended,
        PageRank
    }
}
