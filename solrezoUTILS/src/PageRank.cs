using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.UTILS
{
    /// <summary>
    /// PageRank of a directed graph given as, for each node, the list (List&lt;int&gt;) of the nodes it
    /// links to. Each round a node keeps (1 - amortecimento) / n and shares amortecimento times its rank
    /// among the nodes it links to; a node that links nowhere shares it among all nodes. Stops when the
    /// ranks change by less than the tolerance in total, or after the maximum number of rounds.
    /// </summary>
    public class PageRank
    {
        private readonly List<List<int>> _saidas;
        private readonly double _amortecimento;
        private readonly double _tolerancia;
        private readonly int _maximoIteracoes;

        public PageRank(ArrayList saidas, double amortecimento, double tolerancia, int maximoIteracoes)
        {
            _saidas = saidas.Cast<List<int>>().ToList();
            _amortecimento = amortecimento;
            _tolerancia = tolerancia;
            _maximoIteracoes = maximoIteracoes;
        }

        public double[] ComputePageRank()
        {
            int n = _saidas.Count;
            double[] rank = Enumerable.Repeat(n == 0 ? 0 : 1.0 / n, n).ToArray();
            for (int iteracao = 0; iteracao < _maximoIteracoes; iteracao++)
            {
                double semSaida = Enumerable.Range(0, n).Where(i => _saidas[i].Count == 0).Sum(i => rank[i]);
                double[] novo = Enumerable.Repeat((1 - _amortecimento) / n + _amortecimento * semSaida / n, n).ToArray();
                for (int i = 0; i < n; i++)
                    foreach (int j in _saidas[i])
                        novo[j] += _amortecimento * rank[i] / _saidas[i].Count;
                double variacao = Enumerable.Range(0, n).Sum(i => Math.Abs(novo[i] - rank[i]));
                rank = novo;
                if (variacao < _tolerancia) break;
            }
            return rank;
        }
    }
}
