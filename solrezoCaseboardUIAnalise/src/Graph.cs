/*
 * Mines recurring, time-ordered edge sequences from a directed graph whose edges carry event
 * times. AddEdge keeps the edge list sorted by EventDateTime and counts incoming edges on each
 * destination vertex. BuildPaths then sweeps those edges in time order. It grows time-windowed
 * Path objects in the shared _paths list and prunes the ones that are too short or contained in
 * another. FindPatterns calls BuildPaths and compares every pair of surviving paths by origin and
 * destination. It groups the overlaps into Pattern objects and returns those seen often enough.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public class Graph<TV, TE>
    {
        private readonly List<Path<TV, TE>> _paths;
        private readonly List<Vertex<TV>> _vertices;
        /// <summary>
        /// Not readonly because AddEdge replaces the list with a freshly sorted copy after every
        /// insert.
        /// </summary>
        private List<Edge<TV, TE>> _edges;

        public Graph() {
            _vertices = new List<Vertex<TV>>();
            _edges = new List<Edge<TV, TE>>();
            _paths = new List<Path<TV, TE>>();
        }

        public IReadOnlyList<Vertex<TV>> Vertices => _vertices;

        public IReadOnlyList<Edge<TV, TE>> Edges => _edges;

        public IReadOnlyList<Path<TV, TE>> Paths => _paths;

        public long Order => _vertices.Count;

        public long Length => _edges.Count;

        public void AddVertex(Vertex<TV> vertex) {
            if (!_vertices.Contains(vertex)) {
                _vertices.Add(vertex);
            }
        }

        public void RemoveVertex(Vertex<TV> vertex) {
            _vertices.Remove(vertex);
        }

        public void AddEdge(Edge<TV, TE> edge) {
            if (!_edges.Contains(edge)) {
                // Only a first insert raises the destination's Degree, which matches RemoveEdge
                // lowering it only when an edge was actually removed.
                edge.Destination.Degree++;
                _edges.Add(edge);
                // BuildPaths relies on _edges staying chronological; OrderBy is stable, so edges
                // with equal times keep their insertion order.
                _edges = _edges.OrderBy(e => e.EventDateTime).ToList();
            }
        }

        public void RemoveEdge(Edge<TV, TE> edge) {
            if (_edges.Remove(edge)) {
                edge.Destination.Degree--;
            }
        }

        /// <summary>
        /// timeFrame is compared against DateTime.Ticks differences, so it is in 100-nanosecond
        /// units, where one second is 10,000,000. minOrder is a count of distinct vertices.
        /// </summary>
        public void BuildPaths(long timeFrame, long minOrder) {
            foreach (var edge in _edges) {
                // Every edge seeds its own path, so a sequence can start at any edge. Adding the
                // edge again in the loop below has no effect because Path.AddEdge skips
                // duplicates.
                var path = new Path<TV, TE>(timeFrame);
                path.AddEdge(edge);
                _paths.Add(path);

                // A path whose window this edge has passed can never grow again, since later edges
                // are even later, so it is dropped now if it is already too small to survive.
                foreach (var p in _paths.Where(path => !path.WithinTimeFrame(edge) && path.Order < minOrder).ToList()) {
                    _paths.Remove(p);
                }

                // Every path whose window still reaches this edge is extended with it.
                foreach (var p in _paths.Where(path => path.WithinTimeFrame(edge)).ToList()) {
                    p.AddEdge(edge);
                }
            }

            foreach (var p in _paths.Where(path => path.Order < minOrder).ToList()) {
                _paths.Remove(p);
            }

            // Discards paths whose edges are a strict subset of another path's edges. Removed
            // paths are also taken out of slice, so they are not collected twice.
            var remove = new List<Path<TV, TE>>(); 
            var slice = new List<Path<TV, TE>>(_paths);

            foreach (var path in _paths) {
                remove.AddRange(slice.Where(path2 => path.Contains(path2)));
                foreach (var p in remove) {
                    slice.Remove(p);
                }
            }

            foreach (var path in remove) {
                _paths.Remove(path);
            }
        }

        /// <summary>
        /// janelaTempo is passed to BuildPaths as its timeFrame, in ticks.
        /// </summary>
        public List<Pattern<TV, TE>> FindPatterns(long janelaTempo, int minOrder, int minOccurances)
        {
            BuildPaths(janelaTempo, minOrder);
            var paths = new List<Path<TV, TE>>(_paths);
            var currentPath = paths.FirstOrDefault();
            paths.Remove(currentPath);

            var patterns = new List<Pattern<TV, TE>>();

            // The current path is removed before its comparisons, so each pair is compared once:
            // with paths A, B and C the pairs are A-B, A-C and B-C.
            while (currentPath != null) {
                foreach (var path in paths) {
                    var commonEdges = BuildCommonPath(currentPath, path);
                    if (HasMinOrder(commonEdges, minOrder)) {
                        ResolvePattern(patterns, commonEdges, currentPath, path);
                    }
                }
                currentPath = paths.FirstOrDefault();
                if(currentPath!=null)
                    paths.Remove(currentPath);
            }

            // Occurances counts the distinct restricted paths added to a pattern; stored patterns
            // hold at least two, so minOccurances of 2 keeps any pattern formed from one pair.
            return patterns.Where(pattern => pattern.Occurances >= minOccurances).ToList(); 
        }

        /// <summary>
        /// Looks for the pattern whose first path matches commonEdges endpoint by endpoint and in
        /// order, or makes a new one. It then adds each of the two paths, restricted to the common
        /// edges.
        /// </summary>
        private void ResolvePattern(List<Pattern<TV, TE>> patterns, List<Edge<TV, TE>> commonEdges, Path<TV, TE> currentPath, Path<TV, TE> path) {
            var pattern = patterns.FirstOrDefault(p => p.IsFromCommonEdges(commonEdges));
            var newPattern = pattern == null;

            if (pattern == null)
            {
                pattern = new Pattern<TV, TE>();
            }

            var path1 = currentPath.BuildCommonPath(commonEdges);
            var path2 = path.BuildCommonPath(commonEdges);

            pattern.AddPath(path1);
            pattern.AddPath(path2);

            // A single path here means the two restricted paths were equal and Pattern.AddPath
            // kept one. One occurrence is not a pattern, so a new pattern is dropped at this
            // point.
            if (pattern.Paths.Count == 1)
            {
                return;
            }

            if (newPattern)
            {
                var newPat = pattern.Paths[0].ToString();
                // This is a textual check: the new pattern is discarded when its first path's
                // string appears inside any stored pattern's first path string, such as a one-edge
                // sequence already written out within a longer stored sequence.
                var exists = patterns.Select(p => p.Paths[0].ToString()).Any(existing => existing.Contains(newPat));

                if (exists)
                {
                    return;
                }

                patterns.Add(pattern);
            }
        }

        /// <summary>
        /// Counts the distinct vertices touched by the edges; for example, A-&gt;B and B-&gt;C give
        /// 3.
        /// </summary>
        private bool HasMinOrder(IEnumerable<Edge<TV, TE>> commonEdges, int minOrder) {
            var vertices = new List<Vertex<TV>>();

            foreach (var edge in commonEdges) {
                if (!vertices.Contains(edge.Origin)) {
                    vertices.Add(edge.Origin);
                }

                if (!vertices.Contains(edge.Destination)) {
                    vertices.Add(edge.Destination);
                }
            }

            return vertices.Count >= minOrder;
        }

        /// <summary>
        /// Keeps the edges of currentPath, in its order, that have an edge with the same origin and
        /// destination in path. An edge is appended once per such match, so repeats in path produce
        /// repeats here.
        /// </summary>
        private List<Edge<TV, TE>> BuildCommonPath(Path<TV, TE> currentPath, Path<TV, TE> path) {
            var commonPath = new List<Edge<TV, TE>>();

            foreach (var edge in currentPath.Edges)
            {
                commonPath.AddRange(path.Edges.Where(edge1 => Equals(edge.Destination, edge1.Destination) && Equals(edge.Origin, edge1.Origin)).Select(edge1 => edge));
            }

            return commonPath;
        }
    }
}
