using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Undirected weighted graph of numbered vertices kept as an adjacency matrix (0 = no edge), with Dijkstra's
    /// shortest distances; Diagrama builds it from the board's entities for paths, geodesics and modularity.
    /// </summary>
    public class Graph
    {
        public int[,] matrix;

        public Graph(int vertices)
        {
            matrix = new int[vertices, vertices];
        }

        public void addEdge(int origem, int destino, int peso)
        {
            matrix[origem, destino] = peso;
            matrix[destino, origem] = peso;
        }

        /// <summary>The shortest distance from origem to each vertex; 0 for origem itself and for an unreachable vertex.</summary>
        public int[] dijkstra_GetMinDistances(int origem)
        {
            int n = matrix.GetLength(0);
            var distancias = new int[n];
            var fila = new PriorityQueue<int, int>();
            var visitado = new bool[n];
            for (int i = 0; i < n; i++)
                distancias[i] = int.MaxValue;
            distancias[origem] = 0;
            fila.Enqueue(origem, 0);
            while (fila.TryDequeue(out int u, out _))
            {
                if (visitado[u]) continue;
                visitado[u] = true;
                for (int v = 0; v < n; v++)
                {
                    if (matrix[u, v] > 0 && distancias[u] + matrix[u, v] < distancias[v])
                    {
                        distancias[v] = distancias[u] + matrix[u, v];
                        fila.Enqueue(v, distancias[v]);
                    }
                }
            }
            for (int i = 0; i < n; i++)
                if (distancias[i] == int.MaxValue) distancias[i] = 0;
            return distancias;
        }
    }
}
