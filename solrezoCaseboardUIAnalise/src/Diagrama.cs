/*
 * Runs graph analysis over the board's visual entities, with entities as nodes and visual links as
 * edges. A breadth-first search splits entities into connected groups and removes members from its
 * input pool as it goes. Within a group, positions act as node indices: all shortest paths between
 * every index pair are listed, and an edge-betweenness score per link is built from them.
 * CalcularModularidade scores a grouping with the Newman modularity formula, and ExcluirCantos
 * removes the corners of links.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class Diagrama
    {
        /// <summary>
        /// For each link of each given entity that has corners, asks the board to delete every
        /// corner, then redraws the link with false.
        /// </summary>
        public static void ExcluirCantos(List<EntidadeVisual> entidadesVisuais, Board board)
        {
            foreach (var ent in entidadesVisuais)
            {
                foreach (var lig in ent.LigacoesVisuais)
                {
                    if (lig.CantosVisuais.Any())
                    {
                        // The decrement and increment cancel, so the index stays 0 and each pass
                        // hands the current first corner to the board; the loop stops only once
                        // lig.CantosVisuais has no elements left.
                        for (int canto = 0; canto < lig.CantosVisuais.Count; canto--, canto++)
                        {
                            board.ExcluirCantoVisual(lig.CantosVisuais[canto]);
                        }
                        lig.Desenhar(false);
                    }
                }
            }
        }

        /// <summary>
        /// Filters the board's entities by type, then splits them into connected groups. Icon entities
        /// (people and legal entities alike) count as one type and land in the same groups.
        /// </summary>
        public static List<List<EntidadeVisual>> SepararEntidadesEmGrupos(Board board, TipoEntidade tipoEntidade, bool ignorarTipoEntidade = false)
        {
            List<EntidadeVisual> entidadesVisuais;
            // With ignorarTipoEntidade set, the list from GetEntidadesVisuais goes straight to the
            // grouping overload, which removes every entity from it; the filtered branches pass
            // fresh lists built by ToList.
            if (ignorarTipoEntidade)
            {
                entidadesVisuais = board.GetEntidadesVisuais();
            }
            else
            {
                if (tipoEntidade == TipoEntidade.Icone || tipoEntidade == TipoEntidade.Icone)
                {
                    entidadesVisuais = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.Icone || ent.TipoDeEntidade == TipoEntidade.Icone).ToList();
                }
                else
                {
                    entidadesVisuais = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == tipoEntidade).ToList();
                }
            }
            // The grouping overload reads element 0 without checking, so an empty selection
            // returns an empty result here instead.
            if (entidadesVisuais.Any())
            {
                return Diagrama.SepararEntidadesEmGrupos(entidadesVisuais);
            }
            else
            {
                return new List<List<EntidadeVisual>>();
            }

        }
        /// <summary>
        /// Same selection over a caller list. With ignorarTipoEntidade true the caller's own list
        /// is grouped and left empty; otherwise Where/ToList builds a new list and the caller's
        /// list keeps its items.
        /// </summary>
        public static List<List<EntidadeVisual>> SepararEntidadesEmGrupos(List<EntidadeVisual> entidadesVisuais, TipoEntidade tipoEntidade, bool ignorarTipoEntidade = false)
        {
            if (!ignorarTipoEntidade)
            {
                if (tipoEntidade == TipoEntidade.Icone || tipoEntidade == TipoEntidade.Icone)
                {
                    entidadesVisuais = entidadesVisuais.Where(ent => ent.TipoDeEntidade == TipoEntidade.Icone || ent.TipoDeEntidade == TipoEntidade.Icone).ToList();
                }
                else
                {
                    entidadesVisuais = entidadesVisuais.Where(ent => ent.TipoDeEntidade == tipoEntidade).ToList();
                }
            }
            if (entidadesVisuais.Any())
            {
                return Diagrama.SepararEntidadesEmGrupos(entidadesVisuais);
            }
            else
            {
                return new List<List<EntidadeVisual>>();
            }
        }

        /// <summary>
        /// Peels off one connected group at a time with ListarGrupo until the pool is empty, so the
        /// list passed in ends up empty. The do-while calls ListarGrupo before testing, so the list
        /// must hold at least one entity. For pool [A, D, B] with only A–B linked this yields [[A,
        /// B], [D]].
        /// </summary>
        public static List<List<EntidadeVisual>> SepararEntidadesEmGrupos(List<EntidadeVisual> entidadesBoard)
        {
            var gruposEntidades = new List<List<EntidadeVisual>>();
            do
            {
                gruposEntidades.Add(ListarGrupo(entidadesBoard));
            }
            while (entidadesBoard.Count > 0);
            return gruposEntidades;
        }
        /// <summary>
        /// Dictionary form of the same loop: keys are removed as they are grouped, and the
        /// dictionary must not be empty on entry because ListarGrupo calls First().
        /// </summary>
        public static List<List<EntidadeVisual>> SepararEntidadesEmGrupos(Dictionary<EntidadeVisual, List<LigacaoVisual>> entidadesBoard)
        {
            var gruposEntidades = new List<List<EntidadeVisual>>();

            do
            {
                gruposEntidades.Add(ListarGrupo(entidadesBoard));
            }
            while (entidadesBoard.Count > 0);
            return gruposEntidades;
        }
        /// <summary>
        /// Breadth-first search from the pool's first entity. Each round reads the links of the
        /// previous round's entities, collects the far ends still in the pool, moves them from the
        /// pool into the group, and uses them as the next frontier. Example: links A–B and B–C with
        /// pool [A, B, C, D] gives rounds {A}, {B}, {C}, {} and returns [A, B, C], leaving [D].
        /// </summary>
        public static List<EntidadeVisual> ListarGrupo(List<EntidadeVisual> entidadesVisuais)
        {
            var iteracaoAnterior = new List<EntidadeVisual>();
            var grupo = new List<EntidadeVisual>();
            iteracaoAnterior.Add(entidadesVisuais[0]);
            grupo.Add(entidadesVisuais[0]);
            entidadesVisuais.Remove(entidadesVisuais[0]);

            bool temItensIteracaoAnterior = false;
            do
            {
                var iteracaoAtual = new List<EntidadeVisual>();
                foreach (var item in iteracaoAnterior)
                {
                    foreach (var lig in item.LigacoesVisuais)
                    {
                        // Endpoints are compared by Guid: if A is not the current entity then A is
                        // the neighbour, otherwise B is. A link whose two ends both carry the
                        // current Guid adds nothing.
                        if (lig.EntidadeVisualA.Entidade.Guid != item.Entidade.Guid)
                        {
                            // Only entities still in the pool qualify, so already grouped ones and
                            // entities outside the input are skipped; the second test keeps one
                            // round from listing a neighbour twice when two frontier entities link
                            // to it.
                            if (entidadesVisuais.Contains(lig.EntidadeVisualA) && !iteracaoAtual.Contains(lig.EntidadeVisualA))
                            {
                                iteracaoAtual.Add(lig.EntidadeVisualA);
                            }
                        }
                        else if (lig.EntidadeVisualB.Entidade.Guid != item.Entidade.Guid)
                        {
                            if (entidadesVisuais.Contains(lig.EntidadeVisualB) && !iteracaoAtual.Contains(lig.EntidadeVisualB))
                            {
                                iteracaoAtual.Add(lig.EntidadeVisualB);
                            }
                        }
                    }
                }
                iteracaoAnterior.Clear();
                temItensIteracaoAnterior = false;
                // The found entities become the next frontier and leave the pool; the loop ends on
                // the first round that finds none.
                foreach (var item in iteracaoAtual)
                {
                    iteracaoAnterior.Add(item);
                    grupo.Add(item);
                    entidadesVisuais.Remove(item);
                    temItensIteracaoAnterior = true;
                }
            } while (temItensIteracaoAnterior);
            return grupo;
        }
        /// <summary>
        /// Same search over a dictionary: the seed is the first key in enumeration order, and links
        /// come from each dictionary value rather than from LigacoesVisuais, so the caller decides
        /// which links count as edges. A neighbour's value is read while it is still a key, before
        /// it leaves the pool.
        /// </summary>
        public static List<EntidadeVisual> ListarGrupo(Dictionary<EntidadeVisual, List<LigacaoVisual>> entidadesVisuais)
        {
            var iteracaoAnterior = new Dictionary<EntidadeVisual, List<LigacaoVisual>>();
            var grupo = new Dictionary<EntidadeVisual, List<LigacaoVisual>>();
            iteracaoAnterior.Add(entidadesVisuais.First().Key, entidadesVisuais.First().Value);
            grupo.Add(entidadesVisuais.First().Key, entidadesVisuais.First().Value);
            entidadesVisuais.Remove(entidadesVisuais.First().Key);

            bool temItensIteracaoAnterior = false;
            do
            {
                var iteracaoAtual = new Dictionary<EntidadeVisual, List<LigacaoVisual>>();
                foreach (var item in iteracaoAnterior)
                {
                    foreach (var lig in item.Value)
                    {
                        if (lig.EntidadeVisualA.Entidade.Guid != item.Key.Entidade.Guid)
                        {
                            if (entidadesVisuais.ContainsKey(lig.EntidadeVisualA) && !iteracaoAtual.ContainsKey(lig.EntidadeVisualA))
                            {
                                iteracaoAtual.Add(lig.EntidadeVisualA, entidadesVisuais[lig.EntidadeVisualA]);
                            }
                        }
                        else if (lig.EntidadeVisualB.Entidade.Guid != item.Key.Entidade.Guid)
                        {
                            if (entidadesVisuais.ContainsKey(lig.EntidadeVisualB) && !iteracaoAtual.ContainsKey(lig.EntidadeVisualB))
                            {
                                iteracaoAtual.Add(lig.EntidadeVisualB, entidadesVisuais[lig.EntidadeVisualB]);
                            }
                        }
                    }
                }
                iteracaoAnterior.Clear();
                temItensIteracaoAnterior = false;
                foreach (var item in iteracaoAtual)
                {
                    iteracaoAnterior.Add(item.Key, item.Value);
                    grupo.Add(item.Key, item.Value);
                    entidadesVisuais.Remove(item.Key);
                    temItensIteracaoAnterior = true;
                }
            } while (temItensIteracaoAnterior);
            return grupo.Keys.ToList();
        }
        /// <summary>
        /// Lists every shortest path, as lists of positions, for each index pair (i, j) with i &lt;
        /// j. Every key is created first with null. Hop distances come from Dijkstra runs on a
        /// unit-weight adjacency graph and are stored in a second Graph. Each pair with a positive
        /// distance then gets its paths from the recursive overload.
        /// </summary>
        public static Dictionary<(int, int), List<List<int>>> GetCaminhosMinimos(List<EntidadeVisual> entidadesVisuais)
        {
            int count = entidadesVisuais.Count;
            var saida = new Dictionary<(int key, int valor), List<List<int>>>();
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    saida.Add((i, j), null);
                }
            }
            var matGr = GerarMatrizDeAdjacenciaGraph(entidadesVisuais);
            var g = new Graph(count);
            for (int vOrigem = 0; vOrigem < count; vOrigem++)
            {
                var dis = matGr.dijkstra_GetMinDistances(vOrigem);
                for (int vDestino = 0; vDestino < count; vDestino++)
                {
                    g.addEdge(vOrigem, vDestino, dis[vDestino]);
                }
            }
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    // Pairs whose stored distance is not above 0 keep null, and only the i < j
                    // half of the matrix is read.
                    if (g.matrix[i, j] > 0)
                    {
                        saida[(i, j)] = GetCaminhosMinimos(i, j, g.matrix[i, j], count, matGr);
                    }
                }
            }
            return saida;
        }
        /// <summary>
        /// Lists all simple paths of exactly tamanhoCaminho edges from origem and keeps those
        /// ending at destino; given the shortest distance, these are all shortest paths. Every path
        /// grows by one node per call, so all paths in a call have the same node count. Example
        /// with edges 0–1, 1–2, 0–3, 3–2 set both ways, origem 0, destino 2, length 2: seeds [0,1]
        /// and [0,3], then [0,1,2] and [0,3,2], both returned.
        /// </summary>
        public static List<List<int>> GetCaminhosMinimos(int origem, int destino, int tamanhoCaminho, int itemsCount, Graph matrizDeAdjacencia, List<List<int>> caminhosEncontrados = null)
        {
            if (caminhosEncontrados == null)
            {
                caminhosEncontrados = new List<List<int>>();
            }

            // First call only: seeds one two-node path per neighbour of origem and recurses with
            // them.
            if (!caminhosEncontrados.Any())
            {
                for (int i = 0; i < itemsCount; i++)
                {
                    if (matrizDeAdjacencia.matrix[origem, i] > 0)
                    {
                        caminhosEncontrados.Add(new List<int>() { origem, i });
                    }
                }
                return GetCaminhosMinimos(origem, destino, tamanhoCaminho, itemsCount, matrizDeAdjacencia, caminhosEncontrados);
            }
            var novosCaminhos = new List<List<int>>();
            for (int idListaIndice = 0; idListaIndice < caminhosEncontrados.Count; idListaIndice++)
            {
                // A path with tamanhoCaminho + 1 nodes is complete and is kept only if it runs
                // from origem to destino; on removal the index steps back so the following path is
                // not skipped.
                if (caminhosEncontrados[idListaIndice].Count == tamanhoCaminho + 1)
                {
                    if (caminhosEncontrados[idListaIndice].First() != origem || caminhosEncontrados[idListaIndice].Last() != destino)
                    {
                        caminhosEncontrados.RemoveAt(idListaIndice);
                        --idListaIndice;
                    }
                    continue;
                }

                // Shorter paths branch once per neighbour of their last node not already on the
                // path; a path with no such neighbour is dropped.
                for (int i = 0; i < itemsCount; i++)
                {
                    if (matrizDeAdjacencia.matrix[caminhosEncontrados[idListaIndice].Last(), i] > 0 && !caminhosEncontrados[idListaIndice].Contains(i))
                    {
                        var proxCaminho = caminhosEncontrados[idListaIndice].ToList();
                        proxCaminho.Add(i);
                        novosCaminhos.Add(proxCaminho);
                    }
                }
            }
            if (novosCaminhos.Any())
            {
                return GetCaminhosMinimos(origem, destino, tamanhoCaminho, itemsCount, matrizDeAdjacencia, novosCaminhos);
            }
            return caminhosEncontrados;
        }

        /// <summary>
        /// Builds a unit-weight graph indexed by list position, adding edge (i, j) with i &lt; j
        /// when entity i's EntidadesLigadas holds an entity with j's Guid; each pair is examined
        /// once.
        /// </summary>
        private static Graph GerarMatrizDeAdjacenciaGraph(List<EntidadeVisual> entidadesVisuais)
        {
            var grafo = new Graph(entidadesVisuais.Count);
            for (int j, i = 0; i < entidadesVisuais.Count - 1; i++)
            {
                for (j = i + 1; j < entidadesVisuais.Count; j++)
                {
                    if (entidadesVisuais[i].EntidadesLigadas.Any(cen => cen.Entidade.Guid == entidadesVisuais[j].Entidade.Guid))
                    {
                        grafo.addEdge(i, j, 1);
                    }
                }
            }

            return grafo;
        }
        /// <summary>
        /// Node indices follow the dictionary's enumeration order via ElementAt; an edge is added
        /// when any link in i's value has j's Guid at either end. CalcularModularidade indexes the
        /// same dictionary with ElementAt, so its indices match this matrix.
        /// </summary>
        private static Graph GerarMatrizDeAdjacenciaGraph(Dictionary<EntidadeVisual, List<LigacaoVisual>> entidadesVisuais)
        {
            var grafo = new Graph(entidadesVisuais.Count);
            for (int i = 0; i < entidadesVisuais.Count - 1; i++)
            {
                for (int j = i + 1; j < entidadesVisuais.Count; j++)
                {
                    var entidadeVisual_i = entidadesVisuais.ElementAt(i);
                    var entidadeVisual_j = entidadesVisuais.ElementAt(j);
                    if (entidadeVisual_i.Value.Any(ent => ent.EntidadeVisualA.Entidade.Guid == entidadeVisual_j.Key.Entidade.Guid ||
                    ent.EntidadeVisualB.Entidade.Guid == entidadeVisual_j.Key.Entidade.Guid))
                    {
                        grafo.addEdge(i, j, 1);
                    }
                }
            }

            return grafo;
        }
        /// <summary>
        /// Scores each link joining two members of one group by summing, over the group's index
        /// pairs, the share of their shortest paths that cross it. Links are read from the origin
        /// entity's dictionary value, so every group member must be a key. For a chain 0–1–2, link
        /// 0–1 lies on the only path of pairs (0,1) and (0,2) but not (1,2), scoring 2.
        /// </summary>
        public static Dictionary<LigacaoVisual, double> CalcularBetweennessLigacoes(List<List<EntidadeVisual>> grupos, Dictionary<EntidadeVisual, List<LigacaoVisual>> entidadesVisuais)
        {
            var saida = new Dictionary<LigacaoVisual, double>();
            foreach (var grupo in grupos)
            {
                var itemsCount = grupo.Count;
                var caminhosMinimos = GetCaminhosMinimos(grupo);

                for (int vIndiceOrigem = 0; vIndiceOrigem < itemsCount; vIndiceOrigem++)
                {
                    for (int vIndiceDestino = 0; vIndiceDestino < itemsCount; vIndiceDestino++)
                    {
                        if (vIndiceOrigem == vIndiceDestino)
                        {
                            continue;
                        }
                        var ligacao = entidadesVisuais[grupo[vIndiceOrigem]].FirstOrDefault(lig =>
                            lig.EntidadeVisualA.Entidade.Guid == grupo[vIndiceOrigem].Entidade.Guid && lig.EntidadeVisualB.Entidade.Guid == grupo[vIndiceDestino].Entidade.Guid
                            || lig.EntidadeVisualB.Entidade.Guid == grupo[vIndiceOrigem].Entidade.Guid && lig.EntidadeVisualA.Entidade.Guid == grupo[vIndiceDestino].Entidade.Guid);

                        if (ligacao == null)
                        {
                            continue;
                        }

                        // The link is reached from both of its ends; this check scores it only the
                        // first time, including across groups.
                        if (!saida.ContainsKey(ligacao))
                        {
                            //O Betweeness da ligação é composto pela:
                            //somatória dos Betweennesses de cada par de caminhos para essa ligação. 
                            //Betweeness do par de caminho = (Numero de vezes que a ligação passa em um caminho minimo dos pares) / (Numero de caminhos mínimos dos pares)

                            double betweeness = 0;

                            for (int paresOrigem = 0; paresOrigem < itemsCount; paresOrigem++)
                            {
                                for (int paresDestino = paresOrigem + 1; paresDestino < itemsCount; paresDestino++)
                                {
                                    if (caminhosMinimos[(paresOrigem, paresDestino)] == null)
                                    {
                                        continue;
                                    }

                                    double tamanhoDoBetwenessDestePar = 0;

                                    foreach (var caminhoMinimo in caminhosMinimos[(paresOrigem, paresDestino)])
                                    {
                                        // Both endpoints sitting next to each other in a path
                                        // means the path crosses this link, in either direction.
                                        if (caminhoMinimo.Contains(vIndiceOrigem) && caminhoMinimo.Contains(vIndiceDestino) && Math.Abs(caminhoMinimo.IndexOf(vIndiceOrigem) - caminhoMinimo.IndexOf(vIndiceDestino)) == 1)
                                        {
                                            tamanhoDoBetwenessDestePar += 1;
                                        }
                                    }

                                    betweeness += tamanhoDoBetwenessDestePar / Convert.ToDouble(caminhosMinimos[(paresOrigem, paresDestino)].Count);
                                }
                            }
                            saida.Add(ligacao, betweeness);
                        }
                    }
                }
            }
            return saida;
        }
        /// <summary>
        /// Same score, but each link is found in the origin entity's own LigacoesVisuais instead of
        /// a dictionary.
        /// </summary>
        public static Dictionary<LigacaoVisual, double> CalcularBetweennessLigacoes(List<List<EntidadeVisual>> grupos)
        {
            var saida = new Dictionary<LigacaoVisual, double>();
            foreach (var grupo in grupos)
            {
                var itemsCount = grupo.Count;
                var caminhosMinimos = GetCaminhosMinimos(grupo);
                for (int vIndiceOrigem = 0; vIndiceOrigem < itemsCount; vIndiceOrigem++)
                {
                    for (int vIndiceDestino = 0; vIndiceDestino < itemsCount; vIndiceDestino++)
                    {
                        if (vIndiceOrigem == vIndiceDestino)
                        {
                            continue;
                        }
                        var ligacao = grupo[vIndiceOrigem].LigacoesVisuais.FirstOrDefault(lig =>
                            lig.EntidadeVisualA.Entidade.Guid == grupo[vIndiceOrigem].Entidade.Guid && lig.EntidadeVisualB.Entidade.Guid == grupo[vIndiceDestino].Entidade.Guid
                            || lig.EntidadeVisualB.Entidade.Guid == grupo[vIndiceOrigem].Entidade.Guid && lig.EntidadeVisualA.Entidade.Guid == grupo[vIndiceDestino].Entidade.Guid);

                        if (ligacao == null)
                        {
                            continue;
                        }

                        if (!saida.ContainsKey(ligacao))
                        {
                            //O Betweeness da ligação é composto pela:
                            //somatória dos Betweennesses de cada par de caminhos para essa ligação. 
                            //Betweeness do par de caminho = (Numero de vezes que a ligação passa em um caminho minimo dos pares) / (Numero de caminhos mínimos dos pares)

                            double betweeness = 0;
                            for (int paresOrigem = 0; paresOrigem < itemsCount; paresOrigem++)
                            {
                                for (int paresDestino = paresOrigem + 1; paresDestino < itemsCount; paresDestino++)
                                {
                                    if (caminhosMinimos[(paresOrigem, paresDestino)] == null)
                                    {
                                        continue;
                                    }

                                    double tamanhoDoBetwenessDestePar = 0;

                                    foreach (var caminhoMinimo in caminhosMinimos[(paresOrigem, paresDestino)])
                                    {
                                        if (caminhoMinimo.Contains(vIndiceOrigem) && caminhoMinimo.Contains(vIndiceDestino) && Math.Abs(caminhoMinimo.IndexOf(vIndiceOrigem) - caminhoMinimo.IndexOf(vIndiceDestino)) == 1)
                                        {
                                            tamanhoDoBetwenessDestePar += 1;
                                        }
                                    }

                                    betweeness += tamanhoDoBetwenessDestePar / Convert.ToDouble(caminhosMinimos[(paresOrigem, paresDestino)].Count);
                                }
                            }
                            saida.Add(ligacao, betweeness);
                        }
                    }
                }
            }
            return saida;
        }
        /// <summary>
        /// Newman modularity: sums A[i][j] minus k_i·k_j / (2m) over ordered pairs in the same
        /// group, then divides by 2m. A comes from the dictionary adjacency graph, and each degree
        /// k is the length of the entity's dictionary link list. An m of 0 makes the double
        /// division non-finite.
        /// </summary>
        public static double CalcularModularidade(List<List<EntidadeVisual>> grupos, Dictionary<EntidadeVisual, List<LigacaoVisual>> entidadesVisuais, double m)
        {
            var itemsCount = entidadesVisuais.Count;
            var matriz = GerarMatrizDeAdjacenciaGraph(entidadesVisuais);

            double modularidade = 0;
            for (int veI = 0; veI < itemsCount; veI++)
            {
                for (int ve = 0; ve < itemsCount; ve++)
                {
                    var entidadeVeI = entidadesVisuais.ElementAt(veI);
                    var entidadeVe = entidadesVisuais.ElementAt(ve);
                    // Pairs with veI equal to ve also count, since an entity shares a group with
                    // itself; an entity in no group contributes nothing.
                    if (VerificaSeEntidadesEstaoNoMesmoGrupo(entidadeVeI.Key, entidadeVe.Key, grupos))
                    {
                        modularidade += (Convert.ToDouble(matriz.matrix[veI, ve]) - Convert.ToDouble(entidadeVeI.Value.Count * entidadeVe.Value.Count) / (2 * m));
                    }
                }
            }

            return modularidade / (2 * m);
        }
        /// <summary>
        /// Returns true as soon as one group contains both entities; passing the same entity twice
        /// returns true whenever it is in any group.
        /// </summary>
        public static bool VerificaSeEntidadesEstaoNoMesmoGrupo(EntidadeVisual entidadeVisualA, EntidadeVisual entidadeVisualB, List<List<EntidadeVisual>> grupos)
        {
            foreach (var grupo in grupos)
            {
                if (grupo.Contains(entidadeVisualA) && grupo.Contains(entidadeVisualB))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Holds a main entity and the list of candidates compared with it; the list starts empty, not
    /// null.
    /// </summary>
    public class BuscaEntidadeSemelhante
    {
        public EntidadeSemelhante EntidadePrincipal { get; set; }
        public List<EntidadeSemelhante> EntidadesSemelhantes { get; set; } = new List<EntidadeSemelhante>();
    }

    /// <summary>
    /// One search entry: the visual entity, string lists, (rotulo, valor) pairs and a double
    /// percentage; both lists start empty so items can be appended directly.
    /// </summary>
    public class EntidadeSemelhante
    {
        public EntidadeVisual EntidadeVisual { get; set; }
        public List<string> TextosComparacao { get; set; } = new List<string>();
        public List<(string rotulo, string valor)> ValoresEtiquetaVisualizacao { get; set; } = new List<(string rotulo, string valor)>();
        public double PercentualDeSemelhanca { get; set; }

    }


}
