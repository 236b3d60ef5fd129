/*
 * Level-1 cluster over station wrappers that supports only direct moves: a search returns one
 * cluster or the two ends of a direct edge, and otherwise throws.
 */
using System;
using System.Collections.Generic;
using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Library.Graph
{
    public class SuperStationWrapper : Cluster
    {
        protected override int Level {
            get {
                return 1;
            }
        }

        public override Queue<Cluster> Search(Cluster from, Cluster to) {
            int s = Graph.Indices[from];
            int e = Graph.Indices[to];

            if (s == e) {
                return new Queue<Cluster>(new Cluster[] { from });
            }
            else if (Graph.ContainsEdge(from, to)) {
                return new Queue<Cluster>(new Cluster[] { from, to });
            }
            else {
                throw new PathNotFoundException();
            }
        }

        public override int GetDistanceBetweenEndpoints(Station from, Station to) {
            if (from == to) {
                return 0;
            }
            else {
                // For distinct stations the distance is the rating of the edge between their
                // level-0 wrappers in this cluster's graph.
                return Graph.EdgeRating(Index[from][0], Index[to][0]);
            }
        }

        /// <summary>
        /// Adds the edge without setting points, since the base version would skip every edge
        /// between wrappers.
        /// </summary>
        public override void AddEdge(ClusterEdge ce) {
            Edges.Add(ce);
        }

        /// <summary>
        /// Named after its first child; with no children the list index throws.
        /// </summary>
        public override string ToString() {
            return Children[0].ToString();
        }
    }
}
