/*
 * Groups the paths that share one edge sequence and counts them. AddPath ignores a path equal to
 * one already held and otherwise increments Occurances. It also records the first path added, from
 * which Order and Length are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public class Pattern<TV, TE>
    {
        private Path<TV,TE> _firstPath;
        public Pattern() {
            Paths = new List<Path<TV, TE>>();
        }

        public long Occurances { get; set; }
        public List<Path<TV, TE>> Paths { get; set; }

        /// <summary>
        /// Zero until the first AddPath.
        /// </summary>
        public long Order => _firstPath?.Order ?? 0;

        public long Length => _firstPath?.Length ?? 0;

        public Path<TV,TE> FirstPath => _firstPath;

        public override string ToString() {
            if (!Paths.Any()) {
                return "empty";
            }

            var path = Paths.First();

            return $"{path} ({Occurances})";
        }

        /// <summary>
        /// True only when the first path has as many edges as commonEdges and each position matches
        /// by origin and destination; an empty side never matches.
        /// </summary>
        public bool IsFromCommonEdges(List<Edge<TV, TE>> commonEdges) {
            var firstPath = Paths.FirstOrDefault();

            if (firstPath == null) {
                return false;
            }

            if (!firstPath.Edges.Any() || !commonEdges.Any()) {
                return false;
            }

            if (firstPath.Edges.Count != commonEdges.Count) {
                return false;
            }

            for (var i = 0; i < commonEdges.Count; i++) {
                var edge = firstPath.Edges[i];
                var edgeToCompare = commonEdges[i];

                if (!Equals(edge.Origin, edgeToCompare.Origin) || !Equals(edge.Destination, edgeToCompare.Destination)) {
                    return false;
                }
            }

            return true;
        }

        public void AddPath(Path<TV,TE> path) {
            if (Paths.Contains(path)) {
                return;
            }

            Occurances++;

            if (!Paths.Any())
            {
                _firstPath = path;
            }

            Paths.Add(path);
        }
    }
}
