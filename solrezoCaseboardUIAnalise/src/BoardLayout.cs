using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Fruchterman-Reingold force layout of the board's entities (theme lines aside): linked entities
    /// pull together, all entities push apart, ideally distanciaIdeal apart. The new top-left of each
    /// icon goes into the positions dictionary; with delimitado the layout stays inside a square sized
    /// for the number of entities.
    /// </summary>
    public class FRLayoutAlgorithm
    {
        private readonly Board _board;
        private readonly Dictionary<EntidadeVisual, Point> _posicoes;
        private readonly double _distanciaIdeal;
        private readonly double _distanciaMinima;
        private const int Iteracoes = 200;

        public FRLayoutAlgorithm(Board board, Dictionary<EntidadeVisual, Point> posicoes, double distanciaIdeal, double distanciaMinima)
        {
            _board = board;
            _posicoes = posicoes;
            _distanciaIdeal = Math.Max(distanciaIdeal, 1);
            _distanciaMinima = Math.Max(distanciaMinima, 1);
        }

        public void InternalCompute(bool delimitado)
        {
            List<EntidadeVisual> entidades = _board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            if (!entidades.Any()) return;
            var random = new Random(entidades.Count);
            // Entities sitting on the same point are spread a little so the forces have a direction.
            Dictionary<EntidadeVisual, Vector> pos = entidades.ToDictionary(ent => ent,
                ent => (Vector)ent.PosicaoTopLeft + new Vector(random.NextDouble(), random.NextDouble()));
            Point centro = new Point(pos.Values.Average(v => v.X), pos.Values.Average(v => v.Y));
            double k = _distanciaIdeal, lado = Math.Sqrt(entidades.Count) * k * 2;
            double temperatura = lado / 10;

            for (int iteracao = 0; iteracao < Iteracoes; iteracao++)
            {
                Dictionary<EntidadeVisual, Vector> deslocamento = entidades.ToDictionary(ent => ent, ent => new Vector());
                for (int i = 0; i < entidades.Count; i++)
                    for (int j = i + 1; j < entidades.Count; j++)
                    {
                        Vector delta = pos[entidades[i]] - pos[entidades[j]];
                        double d = Math.Max(delta.Length, _distanciaMinima / 10);
                        Vector forca = delta / d * (k * k / d);
                        deslocamento[entidades[i]] += forca;
                        deslocamento[entidades[j]] -= forca;
                    }
                foreach (LigacaoVisual ligacao in _board.GetLigacoesVisuais().Where(lig => pos.ContainsKey(lig.EntidadeVisualA) && pos.ContainsKey(lig.EntidadeVisualB) && lig.EntidadeVisualA != lig.EntidadeVisualB))
                {
                    Vector delta = pos[ligacao.EntidadeVisualA] - pos[ligacao.EntidadeVisualB];
                    double d = Math.Max(delta.Length, 0.01);
                    Vector forca = delta / d * (d * d / k);
                    deslocamento[ligacao.EntidadeVisualA] -= forca;
                    deslocamento[ligacao.EntidadeVisualB] += forca;
                }
                foreach (EntidadeVisual entidade in entidades)
                {
                    Vector d = deslocamento[entidade];
                    if (d.Length > 0)
                        pos[entidade] += d / d.Length * Math.Min(d.Length, temperatura);
                    if (delimitado)
                        pos[entidade] = new Vector(Math.Clamp(pos[entidade].X, centro.X - lado / 2, centro.X + lado / 2), Math.Clamp(pos[entidade].Y, centro.Y - lado / 2, centro.Y + lado / 2));
                }
                temperatura *= 0.97;
            }
            foreach (EntidadeVisual entidade in entidades)
                _posicoes[entidade] = (Point)pos[entidade];
        }
    }

    /// <summary>
    /// Kamada-Kawai layout of a group of linked entities: each pair is placed as far apart as the
    /// number of links between them times the ideal link length (distanciaItens times the factor), and
    /// the result is scaled into the ideal width and height. New top-lefts go into the dictionary.
    /// </summary>
    public class KKLayoutAlgorithm
    {
        private readonly Board _board;
        private readonly Dictionary<EntidadeVisual, Point> _posicoes;
        private readonly double _larguraIdeal, _alturaIdeal, _fatorMultiplicador, _distanciaItens;
        private const int Iteracoes = 300;

        public KKLayoutAlgorithm(Board board, Dictionary<EntidadeVisual, Point> posicoes, double larguraIdeal, double alturaIdeal, double fatorMultiplicador, double distanciaItens)
        {
            _board = board;
            _posicoes = posicoes;
            _larguraIdeal = larguraIdeal;
            _alturaIdeal = alturaIdeal;
            _fatorMultiplicador = fatorMultiplicador > 0 ? fatorMultiplicador : 1;
            _distanciaItens = Math.Max(distanciaItens, 1);
        }

        public void InternalCompute(List<EntidadeVisual> grupo)
        {
            int n = grupo.Count;
            if (n == 0) return;
            // Graph distances (number of links) between the group's entities, by breadth-first search.
            double[,] distancia = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                var nivel = new Dictionary<EntidadeVisual, int> { [grupo[i]] = 0 };
                var fila = new Queue<EntidadeVisual>(new[] { grupo[i] });
                while (fila.Count > 0)
                {
                    EntidadeVisual atual = fila.Dequeue();
                    foreach (EntidadeVisual vizinho in atual.EntidadesLigadas.Where(grupo.Contains))
                        if (nivel.TryAdd(vizinho, nivel[atual] + 1)) fila.Enqueue(vizinho);
                }
                for (int j = 0; j < n; j++)
                    distancia[i, j] = nivel.TryGetValue(grupo[j], out int d) ? d : n;
            }

            double comprimento = _distanciaItens * _fatorMultiplicador;
            // Start on a circle, then move each entity towards where its distances to the others agree.
            Vector[] pos = Enumerable.Range(0, n).Select(i => new Vector(Math.Cos(2 * Math.PI * i / n), Math.Sin(2 * Math.PI * i / n)) * comprimento * n / (2 * Math.PI)).ToArray();
            for (int iteracao = 0; iteracao < Iteracoes; iteracao++)
                for (int i = 0; i < n; i++)
                {
                    Vector soma = new Vector();
                    double pesos = 0;
                    for (int j = 0; j < n; j++)
                    {
                        if (i == j) continue;
                        Vector delta = pos[i] - pos[j];
                        double d = Math.Max(delta.Length, 0.01), alvo = distancia[i, j] * comprimento, peso = 1 / (alvo * alvo);
                        soma += (pos[j] + delta / d * alvo) * peso;
                        pesos += peso;
                    }
                    if (pesos > 0) pos[i] = soma / pesos;
                }

            double minX = pos.Min(p => p.X), minY = pos.Min(p => p.Y);
            double largura = pos.Max(p => p.X) - minX, altura = pos.Max(p => p.Y) - minY;
            double escala = Math.Min(_larguraIdeal > 0 && largura > 0 ? _larguraIdeal / largura : 1, _alturaIdeal > 0 && altura > 0 ? _alturaIdeal / altura : 1);
            Point origem = new Point(grupo.Min(ent => ent.PosicaoTopLeft.X), grupo.Min(ent => ent.PosicaoTopLeft.Y));
            for (int i = 0; i < n; i++)
                _posicoes[grupo[i]] = new Point(origem.X + (pos[i].X - minX) * escala, origem.Y + (pos[i].Y - minY) * escala);
        }
    }
}
