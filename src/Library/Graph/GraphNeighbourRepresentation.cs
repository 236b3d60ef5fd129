/*
 * Stores a directed graph in compressed adjacency form. Each vertex gets an index, and the targets
 * of its outgoing edges sit in one contiguous slice of a shared array, with ratings in a parallel
 * array. TransformGraph builds these arrays from vertex and edge lists. Lookups, degrees and
 * NeighboursList views find a vertex's slice from its delimiter and the next one, with the last
 * vertex's slice ending at the array's end.
 */
using System.Collections.Generic;
using System.Linq;

using OptimeTable.Core.Interface;
using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Library.Graph
{
    public class GraphNeighbourRepresentation<VertexType>
    {
        /// <summary>
        /// Duplicate vertices keep the index of their first occurrence.
        /// </summary>
        public Dictionary<VertexType, int> Indices;
        /// <summary>
        /// Delimiters[i] is the offset in Neighbours where the out-edges of vertex i start.
        /// </summary>
        protected int[] Delimiters;   // neighborhoods specification
        protected int[] Neighbours;   // neighborhoods specification
        protected int[] Ratings;       // edges ratings
        public List<VertexType> Vertices;    // vertices array

        public GraphNeighbourRepresentation(List<VertexType> Vertices, Dictionary<VertexType, int> Indices, int[] Delimiters, int[] Neighbours, int[] Ratings)
        {
            this.Ratings = Ratings;
            this.Neighbours = Neighbours;

            this.Indices = Indices;
            this.Vertices = Vertices;

            this.Delimiters = Delimiters;
        }

        /// <summary>
        /// Scans v1's slice for v2's index and returns its position in Neighbours and Ratings, or
        /// -1 if there is no edge from v1 to v2.
        /// </summary>
        protected int EdgeIndex(VertexType v1, VertexType v2)
        {
            int start = Indices[v1], target = Indices[v2];

            for (int i = Delimiters[start], end = start == Delimiters.Length - 1 ? Neighbours.Length : Delimiters[start + 1]; i < end; i++)
            {
                if (Neighbours[i] == target)
                {
                    return i;
                }
            }

            return -1;
        }

        public bool ContainsEdge(VertexType v1, VertexType v2)
        {
            return EdgeIndex(v1, v2) != -1;
        }

        /// <summary>
        /// A known position can be passed as indexHint to skip the scan. Without a hint the edge
        /// must exist, because a position of -1 throws IndexOutOfRangeException.
        /// </summary>
        public int EdgeRating(VertexType v1, VertexType v2, int indexHint = -1)
        {
            return (indexHint == -1) ? Ratings[EdgeIndex(v1, v2)] : Ratings[indexHint];
        }

        public NeighboursList GetNeighbours(VertexType Vertex)
        {
            return new NeighboursList(this, Vertex);
        }

        public NeighboursList GetNeighbours(int VertexIndex)
        {
            return new NeighboursList(this, VertexIndex);
        }

        /// <summary>
        /// Out-degree, that is, the length of the vertex's slice.
        /// </summary>
        public int VertexDegree(VertexType Vertex)
        {
            int i = Indices[Vertex];

            if (i == Vertices.Count - 1)
                return Neighbours.Length - Delimiters[i];
            else
                return Delimiters[i + 1] - Delimiters[i];

        }

        /// <summary>
        /// Counts out-edges per source in the slot after that source and turns the counts into
        /// starting offsets with a running sum. It then places each edge in the first free cell of
        /// its source's slice, so edges that share a source keep their list order. Example:
        /// vertices A, B, C with edges A→B, A→C, C→A give counts {0, 2, 0} and offsets {0, 2, 2},
        /// so A owns cells 0–1, B owns none and C owns cell 2.
        /// </summary>
        public static GraphNeighbourRepresentation<VertexType> TransformGraph<U>(List<VertexType>vertices, List<U> edges) where U: IEdge<VertexType>
        {
            Dictionary<VertexType, int> Indices = new Dictionary<VertexType, int>();
            int count = 0;
            foreach (VertexType vertex in vertices)
            {
                if (!Indices.ContainsKey(vertex))
                    Indices[vertex] = count++;
            }

            int[] Delimiters = new int[count];

            foreach (U e in edges)
            {
                int ind = Indices[e.From];

                // The last vertex needs no count because its slice simply ends at
                // Neighbours.Length.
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

            // -1 marks a free cell, and since vertex indices are never negative, a filled cell
            // cannot look free.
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
            }

            return new GraphNeighbourRepresentation<VertexType>(vertices, Indices, Delimiters, Neighbours, Ratings);
        }

        public class NeighboursList : IIndexedEnumerable<int>, IEnumerable<int>
        {
            private GraphNeighbourRepresentation<VertexType> _graph;
            private VertexType _vertex;
            private int _vertexIndex;
            private int _fromIndex;
            private int _toIndex;

            internal NeighboursList(GraphNeighbourRepresentation<VertexType> graph, VertexType vertex)
            {
                _graph = graph;
                _vertex = vertex;
                _vertexIndex = graph.Indices[vertex];

                _fromIndex = _graph.Delimiters[_vertexIndex];
                if (_vertexIndex == _graph.Vertices.Count - 1)
                {
                    _toIndex = _graph.Neighbours.Length;
                }
                else
                {
                    _toIndex = _graph.Delimiters[_vertexIndex + 1];
                }
            }

            internal NeighboursList(GraphNeighbourRepresentation<VertexType> graph, int vertexIndex)
                : this(graph, graph.Vertices[vertexIndex])
            {
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new NeighbourEnumerator(_graph, _fromIndex, _toIndex);
            }

            IEnumerator<int> IEnumerable<int>.GetEnumerator()
            {
                return new NeighbourEnumerator(_graph, _fromIndex, _toIndex);
            }

            public int Count
            {
                get
                {
                    return _toIndex - _fromIndex;
                }
            }

            /// <summary>
            /// index counts from the start of the vertex's slice and is not checked against Count,
            /// so callers must keep it below Count.
            /// </summary>
            public int this[int index]
            {
                get 
                {
                    return _graph.Neighbours[_fromIndex + index];
                }
            }
        }

        /// <summary>
        /// Starts one cell before the slice so that the first MoveNext lands on its first element.
        /// Current is only meaningful after MoveNext has returned true.
        /// </summary>
        class NeighbourEnumerator : IEnumerator<int>
        {
            private int _start;
            private int _pointer;
            private int _end;
            private GraphNeighbourRepresentation<VertexType> _graph;

            internal NeighbourEnumerator(GraphNeighbourRepresentation<VertexType> graph, int fromIndex, int toIndex)
            {
                _start = fromIndex;
                _end = toIndex;
                _pointer = _start - 1;
                _graph = graph;
            }

            public int Current
            {
                get
                {
                    return _graph.Neighbours[_pointer];
                }
            }

            public void Dispose()
            {
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            public bool MoveNext()
            {
                return ++_pointer < _end;
            }

            public void Reset()
            {
                _pointer = _start - 1;
            }
        }
    }
}
