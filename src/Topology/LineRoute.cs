/*
 * Ordered stations of one line direction, with the edge for each consecutive pair looked up at
 * construction and the ratings summed into the length.
 */
using System.Collections.Generic;

namespace OptimeTable.Core.Topology
{
    public class LineRoute
    {
        public List<Station> Sequence { get; private set; }

        public List<Edge> EdgeSequence { get; private set; }

        private int _length;

        public LineRoute(List<Station> sequence)
        {
            Sequence = sequence;

            EdgeSequence = new List<Edge>();

            _length = 0;

            for (int i = 0; i < Sequence.Count - 1; i++)
            {
                // EdgeSequence[i] joins station i to i+1, so GetDistance(k) is the rating of the
                // hop leaving station k; GetEdgeFor gives null for stations that aren't
                // neighbours, and reading its Rating then throws.
                EdgeSequence.Add(Sequence[i].GetEdgeFor(Sequence[i + 1]));
                
                _length = _length + EdgeSequence[i].Rating;
            }
        }

        public int GetDistance(int stationIndex)
        {
            return EdgeSequence[stationIndex].Rating;
        }

        public int GetLength()
        {
            return _length;
        }
    }
}
