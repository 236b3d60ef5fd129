/*
 * Directed, immutable connection from one station to another with an integer rating, set once by
 * the constructor.
 */
using OptimeTable.Core.Interface;

namespace OptimeTable.Core.Topology
{
    public class Edge : IEdge<Station>
    {
        public Station From { get; private set; }
        public Station To { get; private set; }
        public int Rating { get; private set; }

        public Edge(Station from, Station to, int rating)
        {
            From = from;
            To = to;
            Rating = rating;
        }
    }
}
