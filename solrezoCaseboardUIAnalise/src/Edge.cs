/*
 * Models a directed, timestamped link between two vertices, with an optional payload of type TE.
 * Equality and hashing use only origin, destination and event time, so two edges that differ only
 * in Value count as the same edge. Contais tests whether a vertex sits at either end, and ToString
 * renders the edge as "origin -> destination".
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public class Edge<TV, TE>
    {

        /// <summary>
        /// Value is not set here and stays default(TE) until assigned.
        /// </summary>
        public Edge(Vertex<TV> origin, Vertex<TV> destination, DateTime eventDateTime)
        {
            Origin = origin;
            Destination = destination;
            EventDateTime = eventDateTime;
        }


        public TE Value { get; set; }




        public Vertex<TV> Origin { get; set; }




        public Vertex<TV> Destination { get; set; }




        public DateTime EventDateTime { get; set; }



        protected bool Equals(Edge<TV, TE> other)
        {
            // Value is left out, so edges carrying different payloads still compare equal.
            return Equals(Origin, other.Origin) && Equals(Destination, other.Destination) && EventDateTime.Equals(other.EventDateTime);
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Runtime types must match exactly, so a derived edge never equals a base Edge with
            // the same fields.
            return obj.GetType() == GetType() && Equals((Edge<TV, TE>)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same three fields Equals compares, with unchecked letting the
                // multiply by 397 wrap on overflow; changing Origin, Destination or EventDateTime
                // after inserting the edge into a hash set breaks lookup.
                var hashCode = (Origin != null ? Origin.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Destination != null ? Destination.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ EventDateTime.GetHashCode();
                return hashCode;
            }
        }

        public bool Contais(Vertex<TV> vertex)
        {
            // Calls Equals on the argument, so a null vertex throws NullReferenceException.
            return vertex.Equals(Origin) || vertex.Equals(Destination);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Origin)
                .Append(" -> ")
                .Append(Destination)
                ;

            return sb.ToString();
        }
    }
}
