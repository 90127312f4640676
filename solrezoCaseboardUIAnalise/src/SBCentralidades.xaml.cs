/*
 * Computes node centrality measures for the entities on a link-analysis board and lets the user
 * run and view them from a WPF user control. The constructor fills four data grids with method
 * descriptors, grouped by kind. It also builds one Centralidade record per board entity. Each
 * measure method writes a raw (_Calculado) and a normalized (_Normalizado) value into those shared
 * records, indexed by their position in CentralidadesCalculadas. A row button runs one measure,
 * another button runs them all in a fixed order, and a third opens a results window over the same
 * records. Distances come from the board, groups and shortest paths from Diagrama, and the
 * spectral measures from MathNet matrix decompositions.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Factorization;
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MaterialDesignThemes.Wpf;
using System.Windows.Markup;
using _solrezo.Caseboard.DAL;
using Brushes = System.Windows.Media.Brushes;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SBCentralidades : UserControl, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Owning link-analysis window; it gives access to the board whose entities are measured
        /// and becomes the Owner of the results window.
        /// </summary>
        private AnaliseDeVinculos AnaliseDeVinculos { get; set; }
        /// <summary>
        /// Last results window opened by btnVisualizarResultados_Click, kept so a new click can
        /// close it before opening another.
        /// </summary>
        public CentralidadesResultados Resultados;

        /// <summary>
        /// One record per board entity in board order; every loop index i and every matrix row i
        /// below is a position in this list, so its order must not change between building a matrix
        /// and writing the results back.
        /// </summary>
        private List<Centralidade> CentralidadesCalculadas
        { get; set; }

        /// <summary>
        /// InitializeComponent must run first because CarregarListaDeMoetodosDeCentralidade assigns
        /// ItemsSource on the grids it creates; the entity records are built once here and are not
        /// refreshed later.
        /// </summary>
        public SBCentralidades(AnaliseDeVinculos analiseDeVinculos)
        {
            this.InitializeComponent();
            this.AnaliseDeVinculos = analiseDeVinculos;
            this.CarregarListaDeMoetodosDeCentralidade();
            this.PrepararListaDeVizinhanca();
        }

        /// <summary>
        /// Registers each measure with its translated label, the enum value the run button switches
        /// on, and the group that decides which of the four grids shows it.
        /// </summary>
        private void CarregarListaDeMoetodosDeCentralidade()
        {
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Degree"), Centralidade = Centralidades.Degree, Grupo = GrupoCentralidade.Acessibilidade });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Closeness"), Centralidade = Centralidades.Closeness, Grupo = GrupoCentralidade.Acessibilidade });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Page_Rank"), Centralidade = Centralidades.PageRank, Grupo = GrupoCentralidade.Acessibilidade });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Eccentricity"), Centralidade = Centralidades.Eccentricity, Grupo = GrupoCentralidade.Acessibilidade });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Leverage"), Centralidade = Centralidades.Leverage, Grupo = GrupoCentralidade.Acessibilidade });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Neighborhood_Coreness"), Centralidade = Centralidades.NeighborhoodCoreness, Grupo = GrupoCentralidade.Acessibilidade });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Neighborhood_Coreness_Extended"), Centralidade = Centralidades.NeighborhoodCorenessExtended, Grupo = GrupoCentralidade.Acessibilidade });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Betweenness"), Centralidade = Centralidades.Betweenness, Grupo = GrupoCentralidade.CaminhoMaisCurto });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Stress"), Centralidade = Centralidades.Stress, Grupo = GrupoCentralidade.CaminhoMaisCurto });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Information"), Centralidade = Centralidades.Information, Grupo = GrupoCentralidade.CaminhoMaisCurto });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Katz"), Centralidade = Centralidades.Katz, Grupo = GrupoCentralidade.CaminhoMaisCurto });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Neighborhood"), Centralidade = Centralidades.Neighborhood, Grupo = GrupoCentralidade.CaminhoMaisCurto });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Eigenvector"), Centralidade = Centralidades.Eigenvector, Grupo = GrupoCentralidade.Feedback });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Subgraph"), Centralidade = Centralidades.Subgraph, Grupo = GrupoCentralidade.Feedback });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("Functional"), Centralidade = Centralidades.Functional, Grupo = GrupoCentralidade.Feedback });
            MetodosCentralidade.Add(new MetodoCentralidade { NomeMetodo = Lang.Label("KShell"), Centralidade = Centralidades.KShell, Grupo = GrupoCentralidade.Outros });

            // The Where queries are deferred, so each grid filters MetodosCentralidade by group
            // when it enumerates its source; the grids receive no change notification if the list
            // changes afterwards.
            dgAcessibilidade.ItemsSource = null;
            dgAcessibilidade.ItemsSource = MetodosCentralidade.Where(met => met.Grupo == GrupoCentralidade.Acessibilidade);

            dgCaminhoMaisCurto.ItemsSource = null;
            dgCaminhoMaisCurto.ItemsSource = MetodosCentralidade.Where(met => met.Grupo == GrupoCentralidade.CaminhoMaisCurto);

            dgFeedback.ItemsSource = null;
            dgFeedback.ItemsSource = MetodosCentralidade.Where(met => met.Grupo == GrupoCentralidade.Feedback);

            dgOutros.ItemsSource = null;
            dgOutros.ItemsSource = MetodosCentralidade.Where(met => met.Grupo == GrupoCentralidade.Outros);
        }

        /// <summary>
        /// The property initializer runs before the constructor body, so the list already exists
        /// when CarregarListaDeMoetodosDeCentralidade adds to it.
        /// </summary>
        private List<MetodoCentralidade> MetodosCentralidade { get; set; } = new List<MetodoCentralidade>();

        private void PrepararListaDeVizinhanca()
        {
            // Replaces any earlier records, so every measure value is reset when this runs.
            CentralidadesCalculadas = new List<Centralidade>();

            foreach (EntidadeVisual entidadeVisual in AnaliseDeVinculos.Board.GetEntidadesVisuais())
            {
                // Each record keeps the visual entity and its neighbour collection, which all
                // neighbour-based measures below read.
                CentralidadesCalculadas.Add(new Centralidade { EntidadeVisual = entidadeVisual, EntidadesLigadas = entidadeVisual.EntidadesLigadas });
            }
        }

        /// <summary>
        /// Raw degree is the neighbour count; normalized divides by the number of entities n,
        /// rounded to 3 places, e.g. 3 neighbours among 10 entities gives 0.3.
        /// </summary>
        private void Degree()
        {
            foreach (var entidade in CentralidadesCalculadas)
            {
                entidade.Degree_Calculado = entidade.NumeroVizinhos;
            }

            double totalDeEntidades = CentralidadesCalculadas.Count;
            // Guards the division when the board has no entities.
            if (totalDeEntidades > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Degree_Normalizado = Math.Round(cen.Degree_Calculado / totalDeEntidades, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Degree_Normalizado = 0);
            }


        }

        /// <summary>
        /// For each entity, sums the board distance to every other entity; unreachable pairs return
        /// +∞ and are left out of the sum. Raw is 1/sum and normalized is n−1 over sum, e.g. n = 5
        /// with distances 1, 1, 2, 2 gives sum 6, raw 0.167 and normalized 0.667.
        /// </summary>
        private void Closeness()
        {
            //calcula a distancia de cada entidade para as outras
            double totalDeEntidades = CentralidadesCalculadas.Count;
            // The normalizing count is the number of entities n; so 5 entities give (5 - 1) / soma.
            double totalDeComparacoes = totalDeEntidades;

            for (int i = 0; i < totalDeEntidades; i++)
            {
                double soma = 0;
                for (int j = 0; j < totalDeEntidades; j++)
                {
                    if (i != j)
                    {
                        // A new table is made for every pair and pre-marked with the source before
                        // the search; reusing one table would carry the previous search's entries
                        // into the next one.
                        Hashtable jaPassei = new Hashtable();
                        jaPassei[CentralidadesCalculadas[i].EntidadeVisual] = 1;
                        double distacia = AnaliseDeVinculos.Board.GetDistanciaEntreDuasEntidades(CentralidadesCalculadas[i].EntidadeVisual, CentralidadesCalculadas[j].EntidadeVisual, 0, jaPassei);
                        if (distacia < Double.PositiveInfinity)
                        {
                            soma = soma + distacia;
                        }
                    }
                }

                // A sum of 0 means the entity reaches no other entity, so both values are set to 0
                // instead of dividing by zero.
                if (soma > 0)
                {
                    CentralidadesCalculadas[i].Closeness_Calculado = Math.Round((1 / soma), 3);
                    CentralidadesCalculadas[i].Closeness_Normalizado = Math.Round((totalDeComparacoes - 1) / soma, 3);
                }
                else
                {
                    CentralidadesCalculadas[i].Closeness_Calculado = 0;
                    CentralidadesCalculadas[i].Closeness_Normalizado = 0;
                }
            }
        }

        /// <summary>
        /// Builds, for every entity, the list of indices of the entities at the other end of each
        /// link leaving it: '-&gt;' when it is end A, '&lt;-' when it is end B, and '&lt;-&gt;'
        /// from either end. Position i in listaDeEntrada matches position i in
        /// CentralidadesCalculadas.
        /// </summary>
        private void PageRank()
        {
            ArrayList listaDeEntrada = new ArrayList();

            foreach (var ent in CentralidadesCalculadas)
            {
                List<int> entrada = new List<int>();
                foreach (var link in ent.EntidadeVisual.LigacoesVisuais)
                {
                    foreach (var l in ent.EntidadeVisual.LigacoesVisuais)
                    {
                        if (l.EntidadeVisualA == ent.EntidadeVisual && (l.Ligacao.Direcao == "->" || l.Ligacao.Direcao == "<->"))
                        {
                            // The other end must be one of the records; if it is not, First throws
                            // and the click handler shows the message.
                            int index = CentralidadesCalculadas.IndexOf(CentralidadesCalculadas.First(cen => cen.EntidadeVisual.Entidade.Guid == l.EntidadeVisualB.Entidade.Guid));
                            // Skips an index already present, so a target appears once even when
                            // several links join the same pair.
                            if (!entrada.Contains(index))
                            {
                                entrada.Add(index);
                            }
                        }
                        else
                        {
                            if (l.EntidadeVisualB == ent.EntidadeVisual && (l.Ligacao.Direcao == "<-" || l.Ligacao.Direcao == "<->"))
                            {
                                int index = CentralidadesCalculadas.IndexOf(CentralidadesCalculadas.First(cen => cen.EntidadeVisual.Entidade.Guid == l.EntidadeVisualA.Entidade.Guid));
                                if (!entrada.Contains(index))
                                {
                                    entrada.Add(index);
                                }
                            }
                        }

                    }

                }
                listaDeEntrada.Add(entrada);
            }

            PageRank pageRank = new PageRank(listaDeEntrada, 0.85, 0.0001, 10);
            var pageRankResult = pageRank.ComputePageRank();
            // Normalized scores divide by the largest PageRank value, so the top entity scores 1.
            var maxPageRank = pageRankResult.Max();

            for (int i = 0; i < pageRankResult.Count(); i++)
            {
                CentralidadesCalculadas[i].PageRank_Calculado = pageRankResult[i];
                CentralidadesCalculadas[i].PageRank_Normalizado = pageRankResult[i] / maxPageRank;
            }
        }

        /// <summary>
        /// Takes the largest finite distance from each entity to any other; raw and normalized are
        /// both its reciprocal, e.g. a farthest reachable entity at distance 4 gives 0.25, and an
        /// entity that reaches no other gets 0.
        /// </summary>
        private void Eccentricity()
        {
            double totalDeEntidades = CentralidadesCalculadas.Count;
            double totalDeComparacoes = totalDeEntidades + AnaliseDeVinculos.Board.GetNumeroDeParesLigados();

            for (int i = 0; i < totalDeEntidades; i++)
            {
                double maiorDistancia = 0;
                for (int j = 0; j < totalDeEntidades; j++)
                {
                    if (i != j)
                    {
                        Hashtable jaPassei = new Hashtable();
                        jaPassei[CentralidadesCalculadas[i].EntidadeVisual] = 1;
                        // Same per-pair fresh visited table as in Closeness, seeded with the
                        // source entity.
                        double distacia = AnaliseDeVinculos.Board.GetDistanciaEntreDuasEntidades(CentralidadesCalculadas[i].EntidadeVisual, CentralidadesCalculadas[j].EntidadeVisual, 0, jaPassei);
                        if (distacia < Double.PositiveInfinity)
                        {
                            maiorDistancia = Math.Max(distacia, maiorDistancia);
                        }
                    }
                }

                if (maiorDistancia > 0)
                {
                    CentralidadesCalculadas[i].Eccentricity_Calculado = Math.Round((1 / maiorDistancia), 3);
                    CentralidadesCalculadas[i].Eccentricity_Normalizado = Math.Round((1 / maiorDistancia), 3);
                }
                else
                {
                    CentralidadesCalculadas[i].Eccentricity_Calculado = 0;
                    CentralidadesCalculadas[i].Eccentricity_Normalizado = 0;
                }
            }
        }

        /// <summary>
        /// For each neighbour j it adds (kᵢ − kⱼ)/(kᵢ + kⱼ) and then averages over kᵢ, so the
        /// result lies between −1 and 1. For example, kᵢ = 3 with neighbour degrees 1, 1 and 3
        /// gives (0.5 + 0.5 + 0)/3 = 0.333. The normalized value equals the raw one.
        /// </summary>
        private void Leverage()
        {
            foreach (var no in CentralidadesCalculadas)
            {
                // Entities without neighbours are set to 0, which also keeps kᵢ + kⱼ and the final
                // divisor non-zero.
                if (no.NumeroVizinhos > 0)
                {
                    double leverageCalculado = 0;
                    foreach (var vizinho in no.EntidadesLigadas)
                    {
                        leverageCalculado = leverageCalculado + Convert.ToDouble(no.NumeroVizinhos - vizinho.QuantidadeDeEntidadesLigadas) / Convert.ToDouble(no.NumeroVizinhos + vizinho.QuantidadeDeEntidadesLigadas);
                    }
                    no.Leverage_Calculado = Math.Round(leverageCalculado / no.NumeroVizinhos, 3);
                    no.Leverage_Normalizado = Math.Round(no.Leverage_Calculado, 3);
                }
                else
                {
                    no.Leverage_Calculado = 0;
                    no.Leverage_Normalizado = 0;
                }
            }
        }

        /// <summary>
        /// Sums the neighbour counts of the record's neighbours, e.g. neighbours with 2, 3 and 1
        /// links give 6.
        /// </summary>
        private double CalcularNeighborhoodCoreness(Centralidade centralidade)
        {
            if (centralidade.NumeroVizinhos > 0)
            {
                return centralidade.EntidadesLigadas.Sum(ent => ent.QuantidadeDeEntidadesLigadas);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same sum for a bare visual entity, so NeighborhoodCorenessExtended can score each
        /// neighbour without a record.
        /// </summary>
        private double CalcularNeighborhoodCoreness(EntidadeVisual entidadeVisual)
        {
            if (entidadeVisual.QuantidadeDeEntidadesLigadas > 0)
            {
                return entidadeVisual.EntidadesLigadas.Sum(ent => ent.QuantidadeDeEntidadesLigadas);
            }
            else
            {
                return 0;
            }
        }

        private void NeighborhoodCoreness()
        {
            foreach (var entidade in CentralidadesCalculadas)
            {
                entidade.NeighborhoodCoreness_Calculado = CalcularNeighborhoodCoreness(entidade);
            }

            // Scales by the largest score so the top entity gets 1; when every score is 0 all
            // normalized values are 0.
            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.NeighborhoodCoreness_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.NeighborhoodCoreness_Normalizado = Math.Round(cen.NeighborhoodCoreness_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.NeighborhoodCoreness_Normalizado = 0);
            }
        }

        /// <summary>
        /// Sums each neighbour's coreness, so it counts links two steps away. For example, two
        /// neighbours whose own neighbours have degree totals 6 and 4 give 10.
        /// </summary>
        private void NeighborhoodCorenessExtended()
        {
            foreach (var entidade in CentralidadesCalculadas)
            {
                entidade.NeighborhoodCorenessExtended_Calculado = entidade.EntidadesLigadas.Sum(ent => CalcularNeighborhoodCoreness(ent));
            }

            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.NeighborhoodCorenessExtended_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.NeighborhoodCorenessExtended_Normalizado = Math.Round(cen.NeighborhoodCorenessExtended_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.NeighborhoodCorenessExtended_Normalizado = 0);
            }
        }

        private void Betweenness()
        {
            // Splits the entities into groups through Diagrama and computes shortest paths per
            // group. If no group comes back, the method returns and leaves the earlier Betweenness
            // values untouched.
            List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(CentralidadesCalculadas.Select(cen => cen.EntidadeVisual).ToList(), TipoEntidade.Icone, true);

            if (!grupos.Any())
            {
                return;
            }

            CalcularBetweenness(grupos);
            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.Betweenness_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Betweenness_Normalizado = Math.Round(cen.Betweenness_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Betweenness_Normalizado = 0);
            }
        }

        /// <summary>
        /// Inside each group, indices refer to positions in grupo rather than in
        /// CentralidadesCalculadas. minPath[(j, k)] holds the shortest paths between j and k as
        /// lists of group indices. For each entity i, every pair j &lt; k not involving i adds the
        /// share of its shortest paths that contain i. For example, a pair with 2 shortest paths, 1
        /// through i, adds 0.5.
        /// </summary>
        private void CalcularBetweenness(List<List<EntidadeVisual>> grupos)
        {
            foreach (List<EntidadeVisual> grupo in grupos)
            {
                var grupoTotal = grupo.Count();
                var minPath = Diagrama.GetCaminhosMinimos(grupo);

                for (int i = 0; i < grupoTotal; i++)
                {
                    double BI = 0;

                    for (int j = 0; j < grupoTotal; j++)
                    {
                        if (j != i)
                        {
                            for (int k = j + 1; k < grupoTotal; k++)
                            {
                                // A null entry means no path list exists for that pair, so it adds
                                // nothing.
                                if (k != i && minPath[(j, k)] != null)
                                {
                                    double PjkI = 0;
                                    foreach (List<int> minimo in minPath[(j, k)])
                                    {
                                        if (minimo.Contains(i))
                                        {
                                            PjkI++;
                                        }
                                    }
                                    BI = BI + (PjkI / Convert.ToDouble(minPath[(j, k)].Count()));
                                }
                            }
                        }
                    }

                    // Results are written back by Guid because the group order differs from the
                    // record order; an entity in no group keeps its previous value.
                    CentralidadesCalculadas.FirstOrDefault(cen => cen.EntidadeVisual.Entidade.Guid == grupo[i].Entidade.Guid).Betweenness_Calculado = Math.Round(BI, 3);
                }
            }
        }

        /// <summary>
        /// Same grouping and early return as Betweenness, but the stress score counts paths instead
        /// of averaging them.
        /// </summary>
        private void Stress()
        {
            List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(CentralidadesCalculadas.Select(cen => cen.EntidadeVisual).ToList(), TipoEntidade.Icone, true);

            if (!grupos.Any())
            {
                return;
            }

            CalcularStress(grupos);
            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.Stress_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Stress_Normalizado = Math.Round(cen.Stress_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Stress_Normalizado = 0);
            }
        }

        /// <summary>
        /// Each pair j &lt; k not involving i adds the raw number of its shortest paths that pass
        /// through i. For example, a pair with 2 shortest paths, 1 through i, adds 1, where
        /// Betweenness would add 0.5.
        /// </summary>
        private void CalcularStress(List<List<EntidadeVisual>> grupos)
        {
            foreach (List<EntidadeVisual> grupo in grupos)
            {
                var grupoTotal = grupo.Count();
                var minPath = Diagrama.GetCaminhosMinimos(grupo);

                for (int i = 0; i < grupoTotal; i++)
                {
                    double BI = 0;

                    for (int j = 0; j < grupoTotal; j++)
                    {
                        if (j != i)
                        {
                            for (int k = j + 1; k < grupoTotal; k++)
                            {
                                if (k != i && minPath[(j, k)] != null)
                                {
                                    double PjkI = 0;
                                    foreach (List<int> minimo in minPath[(j, k)])
                                    {
                                        if (minimo.Contains(i))
                                        {
                                            PjkI++;
                                        }
                                    }
                                    BI = BI + (PjkI);
                                }
                            }
                        }
                    }

                    CentralidadesCalculadas.FirstOrDefault(cen => cen.EntidadeVisual.Entidade.Guid == grupo[i].Entidade.Guid).Stress_Calculado = BI;
                }
            }
        }

        /// <summary>
        /// Builds the degree matrix D, the adjacency A from each entity's neighbour list and the
        /// all-ones matrix J, then inverts C = (D − A + J). Each entity scores 1/(Cᵢᵢ + (trace −
        /// 2·rowSumᵢ)/n). For two linked entities C⁻¹ is diag(0.5, 0.5), trace 1 and row sum 0.5,
        /// so each scores 1/(0.5 + 0) = 2 and normalizes to 1.
        /// </summary>
        private void Information()
        {
            var matrizAdjacencia = new DenseMatrix(CentralidadesCalculadas.Count);
            var matrizDeGrau = new DenseMatrix(CentralidadesCalculadas.Count);
            var matrizEnes = new DenseMatrix(CentralidadesCalculadas.Count);
            var matrizInformacao = new DenseMatrix(CentralidadesCalculadas.Count);
            for (int i = 0; i < CentralidadesCalculadas.Count; i++)
            {
                for (int j = 0; j < CentralidadesCalculadas.Count; j++)
                {
                    // For a connected graph D − A is singular; adding J is what makes the sum
                    // invertible.
                    matrizEnes[i, j] = 1;
                    if (i == j)
                    {
                        matrizDeGrau[i, j] = CentralidadesCalculadas[i].EntidadesLigadas.Count;
                    }
                    else if (CentralidadesCalculadas[i].EntidadesLigadas.Any(cen => cen.Entidade.Guid == CentralidadesCalculadas[j].EntidadeVisual.Entidade.Guid))
                    {
                        matrizAdjacencia[i, j] = 1;
                    }
                }
            }

            matrizInformacao = (matrizDeGrau - matrizAdjacencia + matrizEnes).Inverse() as DenseMatrix;

            var somatorioDaDiagonalPrincipal = 0.0;

            for (int i = 0; i < CentralidadesCalculadas.Count; i++)
            {
                somatorioDaDiagonalPrincipal = somatorioDaDiagonalPrincipal + matrizInformacao[i, i];
            }

            for (int i = 0; i < CentralidadesCalculadas.Count; i++)
            {
                var B = matrizInformacao[i, i];

                var somatorioDaLinha = 0.0;
                for (int j = 0; j < CentralidadesCalculadas.Count; j++)
                {
                    somatorioDaLinha = somatorioDaLinha + matrizInformacao[i, j];
                }
                // trace and row sums come from the inverted matrix, and n is the record count.
                CentralidadesCalculadas[i].Information_Calculado = 1 / (B + (somatorioDaDiagonalPrincipal - 2 * somatorioDaLinha) / CentralidadesCalculadas.Count);
            }

            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.Information_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Information_Normalizado = Math.Round(cen.Information_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Information_Normalizado = 0);
            }
        }

        /// <summary>
        /// Builds a symmetric 0/1 matrix with a zero diagonal. Only i's neighbour list is checked
        /// for j, and a hit sets both cells, so a link recorded on either side marks the pair in
        /// both directions.
        /// </summary>
        private Matrix<double> GerarMatrizDeAdjacencia()
        {
            var matrizAdjacencia = new DenseMatrix(CentralidadesCalculadas.Count);
            for (int i = 0; i < CentralidadesCalculadas.Count - 1; i++)
            {
                for (int j = i + 1; j < CentralidadesCalculadas.Count; j++)
                {
                    if (CentralidadesCalculadas[i].EntidadesLigadas.Any(cen => cen.Entidade.Guid == CentralidadesCalculadas[j].EntidadeVisual.Entidade.Guid))
                    {
                        matrizAdjacencia[i, j] = 1;
                        matrizAdjacencia[j, i] = 1;
                    }
                }
            }
            return matrizAdjacencia;
        }

        private void Katz()
        {
            // The vector from CalcularKatz is indexed like CentralidadesCalculadas, so entry i
            // goes to record i.
            var centralidadeVetor = CalcularKatz();
            for (int i = 0; i < CentralidadesCalculadas.Count; i++)
            {
                CentralidadesCalculadas[i].Katz_Calculado = (double)centralidadeVetor[i];
            }

            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.Katz_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Katz_Normalizado = Math.Round(cen.Katz_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Katz_Normalizado = 0);
            }
        }

        /// <summary>
        /// Uses the largest real eigenvalue λ of the adjacency matrix. alpha starts at 0.25 and is
        /// cut to 0.95/λ when 0.25 exceeds 1/λ, keeping it below 1/λ; for λ = 5, 1/λ = 0.2, so
        /// alpha becomes 0.19. With no links λ = 0, 1/λ is +∞, alpha stays 0.25, and every entity
        /// scores β = 0.2.
        /// </summary>
        private Vector<double> CalcularKatz()
        {
            var matrizAdjacencia = GerarMatrizDeAdjacencia(); //matriz quadrada de tamanho do nº de entidades
            var eigenValue = matrizAdjacencia.Evd().EigenValues.Max(val => val.Real); //retorna os valores próprios da matriz

            double alpha = 0.25;
            double beta = 0.2;

            if (alpha > (1 / eigenValue))
            {
                alpha = ((1 / eigenValue) * 0.95);
            }

            var identidade = DiagonalMatrix.CreateIdentity(CentralidadesCalculadas.Count); // Cria matriz identidade de tamanho n i.e, qnt de entidades

            Vector<double> ones = new DenseVector(CentralidadesCalculadas.Count);
            for (int i = 0; i < ones.Count; i++)
            {
                ones[i] = 1;
            }  // cria um vetor cheio com valores 1 i.e., a primeira componente do eigenvector

            // Solves the Katz form β·(I − αA)⁻¹·1: each entity gets β times the row sum of the
            // inverse, which includes β from the identity term plus contributions from walks of
            // every length.
            var centralidade = (beta * (identidade - (alpha * matrizAdjacencia)).Inverse()).Multiply(ones);

            return centralidade;
        }

        private Vector<double> CalcularKatzV2()
        {
            var matrizAdjacencia = GerarMatrizDeAdjacencia();
            var matrizV = new DenseVector(matrizAdjacencia.ColumnCount);
            var matrizLaplaciana = matrizAdjacencia.Transpose();
            for (int i = 0; i < matrizAdjacencia.ColumnCount; i++)
            {
                double grau = 0;
                for (int j = 0; j < matrizAdjacencia.RowCount; j++)
                {
                    grau = grau + matrizAdjacencia[j, i];
                    if (matrizLaplaciana[j, i] != 0)
                    {
                        matrizLaplaciana[j, i] = matrizLaplaciana[j, i] * -1;
                    }
                }

                matrizV[i] = grau;
                matrizLaplaciana[i, i] = 2;
            }

            var centralidadeBase = matrizLaplaciana.Solve(matrizV);

            int reta = CentralidadesCalculadas.Count;
            double beta = 0.5;
            double fatorial = MathNet.Numerics.SpecialFunctions.Factorial(reta - 1);
            double potencia = Math.Pow(beta, (reta - 1));
            double exponencial = Math.Exp(1 / beta);

            double normazacao = fatorial * potencia * exponencial;

            return centralidadeBase / normazacao;
        }

        private void Neighborhood()
        {
            foreach (Centralidade centralidade in CentralidadesCalculadas)
            {
                // Scores each entity from its own degree and the degrees one and two steps away.
                centralidade.Neighborhood_Calculado = this.CalcularNeighborhood(centralidade.EntidadeVisual);
            }

            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.Neighborhood_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Neighborhood_Normalizado = Math.Round(cen.Neighborhood_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Neighborhood_Normalizado = 0);
            }
        }

        /// <summary>
        /// Returns S = k + α·Σ(neighbour degrees) + α²·Σ(degrees of the neighbours' neighbours),
        /// with α = 0.2. Walks back through the entity itself are counted whenever a neighbour
        /// lists it. For example, k = 2, neighbour degrees 3 and 1, and second-step degrees 2, 2, 1
        /// and 2 give 2 + 0.8 + 0.28 = 3.08.
        /// </summary>
        private double CalcularNeighborhood(EntidadeVisual entidadeVisual)
        {
            double alpha = 0.2;

            double SI = entidadeVisual.QuantidadeDeEntidadesLigadas;

            double FI1 = 0;
            double FI2 = 0;

            foreach (EntidadeVisual vizinhoI in entidadeVisual.EntidadesLigadas)
            {
                FI1 = FI1 + vizinhoI.QuantidadeDeEntidadesLigadas;
                foreach (EntidadeVisual vizinhoVizinho in vizinhoI.EntidadesLigadas)
                {
                    FI2 = FI2 + vizinhoVizinho.QuantidadeDeEntidadesLigadas;
                }
            }

            FI1 = Math.Pow(alpha, 1) * FI1;
            FI2 = Math.Pow(alpha, 2) * FI2;

            SI = SI + FI1 + FI2;

            return SI;
        }

        private void Eigenvector()
        {
            var matrizAdjacencia = GerarMatrizDeAdjacencia();
            var evd = matrizAdjacencia.Evd();
            // Scans all eigenvalues for the largest real part rather than relying on the order Evd
            // returns them in.
            int indicePrincipal = 0;
            for (int k = 1; k < evd.EigenValues.Count; k++)
            {
                if (evd.EigenValues[k].Real > evd.EigenValues[indicePrincipal].Real)
                {
                    indicePrincipal = k;
                }
            }

            for (int i = 0; i < CentralidadesCalculadas.Count; i++)
            {
                double val = 0;
                for (int j = 0; j < CentralidadesCalculadas.Count; j++)
                {
                    // Uses the eigenvector column of the largest eigenvalue of the symmetric
                    // adjacency matrix and takes absolute values so the sign of the vector does
                    // not flip the scores. Each node then gets the sum of its neighbours' entries.
                    val = val + (matrizAdjacencia[i, j] * Math.Abs(evd.EigenVectors[j, indicePrincipal]));
                }
                // Raw score is A times the absolute eigenvector, so an entity without neighbours
                // gets 0.
                CentralidadesCalculadas[i].Eigenvector_Calculado = val;
            }

            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.Eigenvector_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Eigenvector_Normalizado = Math.Round(cen.Eigenvector_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Eigenvector_Normalizado = 0);
            }
        }

        /// <summary>
        /// Sums vᵢⱼ²·e^λⱼ over all eigenpairs of the symmetric adjacency matrix, which gives the
        /// diagonal of exp(A). Two linked entities have λ = ±1 with entries ±1/√2, so each scores
        /// 0.5e + 0.5e⁻¹ ≈ 1.543.
        /// </summary>
        private void Subgraph()
        {
            var matrizAdjacencia = GerarMatrizDeAdjacencia();
            var evd = matrizAdjacencia.Evd();

            for (int i = 0; i < CentralidadesCalculadas.Count; i++)
            {
                double sum = 0;
                for (int j = 0; j < CentralidadesCalculadas.Count; j++)
                {
                    sum = sum + (Math.Pow(evd.EigenVectors[i, j], 2) * Math.Exp(evd.EigenValues[j].Real));
                }
                CentralidadesCalculadas[i].Subgraph_Calculado = sum;
            }

            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.Subgraph_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Subgraph_Normalizado = Math.Round(cen.Subgraph_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Subgraph_Normalizado = 0);
            }
        }

        /// <summary>
        /// Same eigen-sum as Subgraph, but weighted by funcaoF(λ) instead of e^λ. For two linked
        /// entities, f(1) ≈ 3.083 and f(−1) ≈ 0.417, so each scores their average, 1.75.
        /// </summary>
        private void Functional()
        {
            var matrizAdjacencia = GerarMatrizDeAdjacencia();
            var evd = matrizAdjacencia.Evd();

            for (int i = 0; i < CentralidadesCalculadas.Count; i++)
            {
                double sum = 0;
                for (int j = 0; j < CentralidadesCalculadas.Count; j++)
                {
                    sum = sum + (Math.Pow(evd.EigenVectors[i, j], 2) * funcaoF(evd.EigenValues[j].Real));
                }
                CentralidadesCalculadas[i].Functional_Calculado = sum;
            }

            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.Functional_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.Functional_Normalizado = Math.Round(cen.Functional_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.Functional_Normalizado = 0);
            }
        }

        /// <summary>
        /// Polynomial in λ with coefficients 1, 1, 1/2, 1/3 and 1/4, e.g. λ = 2 gives 1 + 2 + 2 +
        /// 2.667 + 4 = 11.667.
        /// </summary>
        private double funcaoF(double lambda)
        {
            return 1 + lambda + (Math.Pow(lambda, 2) / 2) + (Math.Pow(lambda, 3) / 3) + (Math.Pow(lambda, 4) / 4);
        }

        private void KShell()
        {
            // Working copy of the graph, mapping each record to the Guids of its neighbours; lists
            // are trimmed as entities are peeled off, while the records' own neighbour collections
            // stay untouched.
            Dictionary<Centralidade, List<string>> grafo = new Dictionary<Centralidade, List<string>>();

            foreach (var no in CentralidadesCalculadas)
            {
                grafo.Add(no, no.EntidadeVisual.EntidadesLigadas.Select(ent => ent.Entidade.Guid).ToList());
            }

            // Peels the graph in passes, starting at k = 1. In each pass, entries with exactly k
            // remaining links get shell k and are removed, and entries with fewer than k are
            // removed without a value. For a triangle A, B, C plus D linked to A, D gets shell 1
            // and A drops to 2 links. Another pass at k = 1 removes nothing, so k becomes 2 and A,
            // B, C get shell 2.
            int k = 1;

            int contador = 0;
            while (grafo.Count > 0)
            {
                contador = 0;
                List<string> guidEntidadesRemovidas = new List<string>();
                for (int i = 0; i < grafo.Count; i++)
                {
                    var teste = grafo.ElementAt(i);
                    var centralidade = teste.Key;
                    var guidLigados = teste.Value;

                    if (guidLigados.Count == k)
                    {
                        centralidade.KShell_Calculado = k;

                        //remove a entidade do grafo
                        grafo.Remove(centralidade);
                        // Guids of the entities given a shell in this pass, later stripped from
                        // the remaining neighbour lists.
                        guidEntidadesRemovidas.Add(centralidade.EntidadeVisual.Entidade.Guid);
                        // Decrementing i makes the next iteration read position i again after the
                        // entry there was removed.
                        i = i - 1;
                        contador = contador + 1;
                    }
                    else if (guidLigados.Count < k)
                    {
                        grafo.Remove(centralidade);
                        i = i - 1;
                    }
                }

                //remove os links para os nós removidos e remove os nós do grafo que estiverem sem links
                foreach (var guid_no_removido in guidEntidadesRemovidas)
                {
                    // Removes links to the entities peeled this pass and drops any entry left with
                    // no links, without giving it a shell value.
                    for (int i = 0; i < grafo.Count; i++)
                    {
                        var teste = grafo.ElementAt(i);
                        var centralidade = teste.Key;
                        var guidLigados = teste.Value;

                        if (guidLigados.Contains(guid_no_removido))
                        {
                            guidLigados.Remove(guid_no_removido);
                        }

                        if (guidLigados.Count == 0)
                        {
                            grafo.Remove(centralidade);
                            i = i - 1;
                        }
                    }
                }


                // k grows only when no entity had exactly k links in this pass; otherwise the same
                // k is retried, since the removals may have left more entities with k links.
                if (contador == 0)
                {
                    k = k + 1;
                }

            }

            // Entities that never received a shell keep their earlier KShell_Calculado and are
            // normalized with it.
            double maiorCentralidade = CentralidadesCalculadas.Max(cen => cen.KShell_Calculado);
            if (maiorCentralidade > 0)
            {
                CentralidadesCalculadas.ForEach(cen => cen.KShell_Normalizado = Math.Round(cen.KShell_Calculado / maiorCentralidade, 3));
            }
            else
            {
                CentralidadesCalculadas.ForEach(cen => cen.KShell_Normalizado = 0);
            }
        }

        /// <summary>
        /// Runs the measure named by the clicked row's MetodoCentralidade and colours the row's
        /// icon green to mark it as computed. Any exception is shown in a message box, and values
        /// written before the failure stay in the records.
        /// </summary>
        private void btnExecutarMetodo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns before any measure runs when the board had no entities at construction,
                // since several measures take Max over the records.
                if (!CentralidadesCalculadas.Any())
                {
                    return;
                }

                // A sender that is not a Button makes this cast throw, and the catch below reports
                // it.
                Button botao = (Button)sender;

                if (botao == null)
                {
                    return;
                }

                // The cast assumes the button's DataContext is one of the MetodoCentralidade items
                // bound to the grids.
                MetodoCentralidade metodo = (MetodoCentralidade)botao.DataContext;

                if (metodo == null)
                {
                    return;
                }

                // The using block disposes the WaitCursor whether the measure finishes or throws.
                using (new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    switch (metodo.Centralidade)
                    {
                        case Centralidades.Degree:
                            Degree();
                            break;
                        case Centralidades.Closeness:
                            Closeness();
                            break;
                        case Centralidades.PageRank:
                            PageRank();
                            break;
                        case Centralidades.Eccentricity:
                            Eccentricity();
                            break;
                        case Centralidades.Leverage:
                            Leverage();
                            break;
                        case Centralidades.NeighborhoodCoreness:
                            NeighborhoodCoreness();
                            break;
                        case Centralidades.NeighborhoodCorenessExtended:
                            NeighborhoodCorenessExtended();
                            break;
                        case Centralidades.Betweenness:
                            Betweenness();
                            break;
                        case Centralidades.Stress:
                            Stress();
                            break;
                        case Centralidades.Information:
                            Information();
                            break;
                        case Centralidades.Katz:
                            Katz();
                            break;
                        case Centralidades.Neighborhood:
                            Neighborhood();
                            break;
                        case Centralidades.Eigenvector:
                            Eigenvector();
                            break;
                        case Centralidades.Subgraph:
                            Subgraph();
                            break;
                        case Centralidades.Functional:
                            Functional();
                            break;
                        case Centralidades.KShell:
                            KShell();
                            break;
                        default:
                            break;
                    }

                    ((PackIcon)botao.Content).Foreground = Brushes.MediumSeaGreen;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a new results window owned by the analysis window. It receives a new list holding
        /// the same Centralidade objects, so the values it gets are whatever has been computed so
        /// far.
        /// </summary>
        private void btnVisualizarResultados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The check looks for any open CentralidadesResultados window in the application,
                // not specifically the one in Resultados.
                if (Resultados != null && System.Windows.Application.Current.Windows.OfType<CentralidadesResultados>().Any())
                {
                    Resultados.Close();
                }

                Resultados = new CentralidadesResultados(AnaliseDeVinculos, CentralidadesCalculadas.ToList())
                {
                    Owner = AnaliseDeVinculos,
                };
                Resultados.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs every measure in a fixed order; each measure shown writes only its own pair of
        /// fields, so the order does not change any value. Unlike the single-method handler there
        /// is no empty-list check, and an exception stops the remaining measures and the icon
        /// colouring.
        /// </summary>
        private void btnExecutarTodos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {

                    Degree();
                    Closeness();
                    PageRank();
                    Eccentricity();
                    Leverage();
                    NeighborhoodCoreness();
                    NeighborhoodCorenessExtended();
                    Betweenness();
                    Stress();
                    Information();
                    Katz();
                    Neighborhood();
                    Eigenvector();
                    Subgraph();
                    Functional();
                    KShell();

                    // Colours the icon buttons found in each of the four grids green, matching
                    // what the single-run handler does for one row.
                    foreach (var btn in dgAcessibilidade.FindVisualChildren<Button>().Where(btn => btn.Content is PackIcon))
                    {
                        ((PackIcon)btn.Content).Foreground = Brushes.MediumSeaGreen;
                    }

                    foreach (var btn in dgCaminhoMaisCurto.FindVisualChildren<Button>().Where(btn => btn.Content is PackIcon))
                    {
                        ((PackIcon)btn.Content).Foreground = Brushes.MediumSeaGreen;
                    }

                    foreach (var btn in dgFeedback.FindVisualChildren<Button>().Where(btn => btn.Content is PackIcon))
                    {
                        ((PackIcon)btn.Content).Foreground = Brushes.MediumSeaGreen;
                    }

                    foreach (var btn in dgOutros.FindVisualChildren<Button>().Where(btn => btn.Content is PackIcon))
                    {
                        ((PackIcon)btn.Content).Foreground = Brushes.MediumSeaGreen;
                    }

                    
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Marking the preview event handled stops the grid from scrolling itself. A new MouseWheel
        /// event with the same device, timestamp and delta is then raised on the ScrollViewer that
        /// LocalizarParentPorNome returns for svCentralidades, so the outer panel scrolls instead.
        /// </summary>
        private void datagrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (e.Handled == false)
                {
                    e.Handled = true;
                    var parrent = ((DataGrid)sender).LocalizarParentPorNome<ScrollViewer>("svCentralidades");

                    if (parrent != null)
                    {
                        // A fresh event args object is built because the original one is already
                        // marked handled.
                        MouseWheelEventArgs args = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                        args.RoutedEvent = MouseWheelEvent;
                        args.Source = sender;
                        parrent.RaiseEvent(args);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
