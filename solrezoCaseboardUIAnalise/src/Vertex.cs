/*
 * A labelled graph vertex whose identity is its Label alone. Equals and GetHashCode ignore Value
 * and Degree, so two vertices with the same label are interchangeable in list lookups.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public class Vertex<T>
    {
        public Vertex(string label) {
            Label = label;
        }

        public T Value { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// Graph.AddEdge raises it and Graph.RemoveEdge lowers it for each edge's destination.
        /// </summary>
        public long Degree { get; set; }

        protected bool Equals(Vertex<T> other) {
            return string.Equals(Label, other.Label);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Vertex<T>) obj);
        }

        public override int GetHashCode() {
            return Label?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
