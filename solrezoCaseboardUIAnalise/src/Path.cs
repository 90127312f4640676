/*
 * Represents an ordered run of edges confined to a time window measured from the first edge's
 * event time. AddEdge sets Beginning on the first insert and rejects edges more than TimeFrame
 * ticks later. It records each new endpoint in the vertex list, so Order counts distinct vertices
 * and Length counts edges. Equality and hashing follow the vertex count and the edge sequence,
 * which Pattern.AddPath uses to skip duplicates. Contains(Path) supports Graph's removal of paths
 * held inside others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public class Path<TV, TE> : ICloneable
    {
        private readonly List<Edge<TV, TE>> _edges;
        private readonly List<Vertex<TV>> _vertices;

        public Path(long timeFrame) {
            _vertices = new List<Vertex<TV>>();
            _edges = new List<Edge<TV, TE>>();
            TimeFrame = timeFrame;
        }

        public long TimeFrame { get; private set; }

        public DateTime Beginning { get; private set; }

        public DateTime End => _edges.LastOrDefault()?.EventDateTime ?? Beginning;

        public IReadOnlyList<Vertex<TV>> Vertices => _vertices;
        public IReadOnlyList<Edge<TV, TE>> Edges => _edges;

        public long Length => _edges.Count;
        public long Order => _vertices.Count;

        /// <summary>
        /// Builds the copy by replaying AddEdge, so the same window and duplicate rules apply.
        /// </summary>
        public object Clone()
        {
            var path = new Path<TV, TE>(TimeFrame);
            foreach (var edge in _edges) {
                path.AddEdge(edge);
            }

            return path;
        }

        public void AddEdge(Edge<TV, TE> edge) {
            if (Length == 0) {
                Beginning = edge.EventDateTime;
            }

            // With TimeFrame set to 600,000,000 ticks (one minute), an edge 61 seconds after
            // Beginning is ignored without any signal.
            if (edge.EventDateTime.Ticks - Beginning.Ticks > TimeFrame) {
                return;
            }

            if (!_edges.Contains(edge)) {
                if (!_vertices.Contains(edge.Origin))
                {
                    _vertices.Add(edge.Origin);
                }

                if (!_vertices.Contains(edge.Destination))
                {
                    _vertices.Add(edge.Destination);
                }

                _edges.Add(edge);
            }
        }

        /// <summary>
        /// Only the edge list changes; the vertex list and Beginning are left as they were.
        /// </summary>
        public void RemoveEdge(Edge<TV, TE> edge) {
            _edges.Remove(edge);
        }

        public bool Contains(Vertex<TV> vertex) {
            return  _vertices.Contains(vertex);
        }

        public override string ToString() {
            var str = new StringBuilder();

            foreach (var edge in _edges) {
                if (str.ToString().Length > 0) {
                    str.Append("; ");
                }

                str.Append(edge);
            }

            return str.ToString();
        }

        public bool WithinTimeFrame(Edge<TV, TE> edge) {
            return edge.EventDateTime.Ticks - Beginning.Ticks <= TimeFrame;
        }

        /// <summary>
        /// Compares Order first and then the edges position by position, so the same edges in a
        /// different order are unequal.
        /// </summary>
        protected bool Equals(Path<TV, TE> other) {
            if (Order != other.Order) {
                return false;
            }

            if (_edges.Count != other._edges.Count) {
                return false;
            }

            for (var i = 0; i < _edges.Count; i++) {
                var e1 = _edges.ElementAt(i);
                var e2 = other._edges.ElementAt(i);

                if (!Equals(e1, e2)) {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            if (obj.GetType() != GetType()) {
                return false;
            }

            return Equals((Path<TV, TE>) obj);
        }

        public override int GetHashCode() {
            // The hash comes from the vertex count and the edges in order, matching Equals.
            unchecked {
                var hash = Order.GetHashCode();
                foreach (var edge in _edges) {
                    hash = hash * 31 + (edge?.GetHashCode() ?? 0);
                }

                return hash;
            }
        }

        /// <summary>
        /// Returns a new path with the same window. It holds, in this path's order, each edge whose
        /// origin and destination match one in commonEdges. An edge that matches several entries is
        /// offered repeatedly, but AddEdge keeps it once.
        /// </summary>
        public Path<TV, TE> BuildCommonPath(List<Edge<TV, TE>> commonEdges) {
            var commonPath = new Path<TV, TE>(TimeFrame);

            foreach (var edge in _edges) {
                foreach (var edge1 in commonEdges) {
                    if (Equals(edge1.Origin,edge.Origin) && Equals(edge1.Destination, edge.Destination)) {
                        commonPath.AddEdge(edge);
                    }
                }
            }

            return commonPath;
        }

        /// <summary>
        /// Returns whether path is a strict sub-collection of this one. Identical sequences return
        /// false; otherwise every edge of path must occur here, with order and repeats ignored
        /// because Except works as a set difference.
        /// </summary>
        public bool Contains(Path<TV, TE> path) {
            if (path.Edges.SequenceEqual(Edges))
            {
                return false;
            }
            
            return !path.Edges.Except(Edges).Any();
        }
    }
}
