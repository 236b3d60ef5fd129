/*
 * Bottom-level (Level 0) cluster wrapping one station: that station is its input and output point
 * toward every neighbour, crossing it costs nothing, and a search succeeds only from a cluster to
 * itself.
 */
using System.Collections.Generic;
using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Library.Graph
{
    public class StationWrapper : Cluster
    {
        public Station Station;

        protected override int Level {
            get {
                return 0;
            }
        }

        public StationWrapper(Station s) {
            Station = s;
        }

        public override Station GetInputPoint(Cluster from) {
            return Station;
        }

        public override Station GetOutputPoint(Cluster to) {
            return Station;
        }

        /// <summary>
        /// Because both Has methods are always true, Cluster.AddEdge returns early for any edge
        /// touching a wrapper and records nothing.
        /// </summary>
        public override bool HasInputPoint(Cluster from) {
            return true;
        }

        public override bool HasOutputPoint(Cluster from) {
            return true;
        }

        public override int GetDistanceBetweenEndpoints(Station from, Station to) {
            return 0;
        }

        public override Queue<Cluster> Search(Cluster from, Cluster to) {
            
            if(from != to) {
                throw new PathNotFoundException();
            }
            var ret = new Queue<Cluster>();
            ret.Enqueue(from);
            return ret;
        }

        public override string ToString()
        {
            return Station.Name;
        }
    }
}
