/*
 * Rated edge between two sibling clusters, carrying the station where a path leaves From (Output)
 * and the station where it enters To (Input); Cluster.AddEdge records these as the two clusters'
 * output and input points.
 */
using OptimeTable.Core.Interface;
using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Library.Graph
{
    public class ClusterEdge : IEdge<Cluster>
    {
        public Station Output;
        public Station Input;

        private Cluster _From;
        public Cluster From
        {
            get
            {
                return _From;
            }
            set
            {
                _From = value;
            }
        }

        private Cluster _To;
        public Cluster To
        {
            get
            {
                return _To;
            }
            set
            {
                _To = value;
            }
        }

        private int _Rating;
        public int Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                _Rating = value;
            }
        }
    }
}
