/*
 * Top-level cluster (Level 3) whose constructor installs the station-to-clusters Index shared by
 * every cluster. Its station search finds the lowest level at which both stations share a cluster
 * and takes that cluster's route between their children. It then expands the route into stations
 * by recursive searches between the entry and exit stations of consecutive children.
 */
using System;
using System.Collections.Generic;
using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Library.Graph
{
    public class NetCluster : Cluster
    {
        protected override int Level {
            get {
                return 3;
            }
        }

        public NetCluster(Dictionary<Station, Cluster[]> Index) {
            Cluster.Index = Index;
        }

        /// <summary>
        /// Example: if the route between children is X, Y, the result is Search(from, X's output to
        /// Y) followed by Search(Y's input from X, to).
        /// </summary>
        public Queue<Station> Search(Station from, Station to) {
            var fromCluster = Index[from];
            var toCluster = Index[to];

            Station output = null;
            Station input = null;
            Cluster current = null;
            Cluster next = null;

            for (int i = 0; i < fromCluster.Length; i++) {
                if (fromCluster[i] != toCluster[i]) {
                    continue;
                }

                // Both stations share a level-0 cluster, which means they share one station
                // wrapper, so the path is that single station.
                if (i > 0) {
                    try {
                        Queue<Cluster> way = fromCluster[i].Search(fromCluster[i - 1], toCluster[i - 1]);

                        current = way.Dequeue();

                        var ret = new Queue<Station>();
                        while (way.Count > 0) {
                            next = way.Peek();
                            output = current.GetOutputPoint(next);

                            if (input == null) {
                                MergeQueuesIntoFirst(ret, Search(from, output));
                            }
                            else {
                                MergeQueuesIntoFirst(ret, Search(input, output));
                            }
                            input = next.GetInputPoint(current);
                            current = way.Dequeue();
                        }

                        return MergeQueuesIntoFirst(ret, Search(input, to));
                    }
                    catch (Exception) {
                        throw new PathNotFoundException();
                    };
                }
                else {
                    return new Queue<Station>(new Station[] { from });
                }
            }

            // Reached when the stations share no cluster at any level.
            throw new PathNotFoundException();
        }

        public override string ToString()
        {
            return "NetCluster";
        }
    }
}
