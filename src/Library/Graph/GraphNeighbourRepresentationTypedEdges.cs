/*
 * Extends the compressed adjacency graph with the runtime type of every edge, kept in an array
 * parallel to Neighbours and Ratings. This lets callers tell edge subclasses apart by vertex pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OptimeTable.Core.Interface;
using OptimeTable.Core.Library;

namespace OptimeTable.Core.Library.Graph
{
    public class GraphNeighbourRepresentationTypedEdges<T> : GraphNeighbourRepresentation<T>
    {
        private Type[] EdgeTypes;

        public GraphNeighbourRepresentationTypedEdges(List<T> Vertices, Dictionary<T, int> Indices, int[] Delimiters, int[] Neighbours, int[] Ratings, Type[] EdgeTypes)
            : base(Vertices, Indices, Delimiters, Neighbours, Ratings)
        {
            this.EdgeTypes = EdgeTypes;
        }

        /// <summary>
        /// Finds the position the same way the base class does. The edge must exist, since a
        /// missing edge gives position -1 and throws IndexOutOfRangeException.
        /// </summary>
        public Type GetEdgeType(T From, T To)
        {
            return EdgeTypes[EdgeIndex(From, To)];
        }

        /// <summary>
        /// Uses the same layout algorithm as the base TransformGraph and also records e.GetType()
        /// for each cell. Because it is declared with new, it hides the base method rather than
        /// overriding it, so only calls made through this class build the typed version.
        /// </summary>
        public static new GraphNeighbourRepresentationTypedEdges<T> TransformGraph<U>(List<T> vertices, List<U> edges) where U : IEdge<T>
        {
            Dictionary<T, int> Indices = new Dictionary<T, int>();
            int count = 0;
            foreach (T vertex in vertices)
            {
                if (!Indices.ContainsKey(vertex))
                    Indices[vertex] = count++;
            }

            int[] Delimiters = new int[count];

            foreach (U e in edges)
            {
                int ind = Indices[e.From];

                if (ind + 1 < Delimiters.Length)
                    Delimiters[ind + 1]++;
            }

            int temp = Delimiters[0];

            for (int i = 0; i < Delimiters.Length - 1; )
            {
                Delimiters[++i] += temp;
                temp = Delimiters[i];
            }

            Delimiters[0] = 0;
            int[] Neighbours = new int[edges.Count];
            int[] Ratings = new int[Neighbours.Length];
            Type[] Types = new Type[Neighbours.Length];

            for (int i = 0; i < Neighbours.Length; i++)
                Neighbours[i] = -1;

            foreach (U e in edges)
            {
                int from = Indices[e.From], to = Indices[e.To];
                int index = Delimiters[from];

                while (Neighbours[index] != -1)
                    index++;

                Neighbours[index] = to;
                Ratings[index] = e.Rating;
                Types[index] = e.GetType();
            }

            return new GraphNeighbourRepresentationTypedEdges<T>(vertices, Indices, Delimiters, Neighbours, Ratings, Types);
        }
    }
}
