using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// An undirected weighted graph of n vertices kept as an adjacency matrix (0: no edge), as the
    /// board's diagram metrics use it (Diagrama: shortest paths between entities).
    /// </summary>
    public class Graph
    {
        public readonly int[,] matrix;

        public Graph(int quantidadeVertices)
        {
            matrix = new int[quantidadeVertices, quantidadeVertices];
        }

        public void addEdge(int origem, int destino, int peso)
        {
            matrix[origem, destino] = peso;
            matrix[destino, origem] = peso;
        }

        /// <summary>
        /// Dijkstra's shortest distances from origem to every vertex; 0 for the origin itself and
        /// for vertices it cannot reach.
        /// </summary>
        public int[] dijkstra_GetMinDistances(int origem)
        {
            int n = matrix.GetLength(0);
            int[] distancia = Enumerable.Repeat(int.MaxValue, n).ToArray();
            var visitado = new bool[n];
            distancia[origem] = 0;
            for (int passo = 0; passo < n; passo++)
            {
                int u = -1;
                for (int v = 0; v < n; v++)
                    if (!visitado[v] && distancia[v] != int.MaxValue && (u == -1 || distancia[v] < distancia[u])) u = v;
                if (u == -1) break;
                visitado[u] = true;
                for (int v = 0; v < n; v++)
                    if (matrix[u, v] > 0 && !visitado[v] && distancia[u] + matrix[u, v] < distancia[v])
                        distancia[v] = distancia[u] + matrix[u, v];
            }
            return distancia.Select(d => d == int.MaxValue ? 0 : d).ToArray();
        }
    }
}
