/*
 * Models a hierarchy of clusters over stations, where each cluster holds child clusters joined by
 * rated edges and records, for each neighbouring sibling, the station where it is left (output
 * point) and entered (input point). Search runs a shortest-path relaxation over the children graph
 * and caches the resulting cluster route. GetDistanceBetweenEndpoints uses the static Index to
 * find the lowest level at which two stations share a cluster, then adds edge ratings and inner
 * crossing costs along that cluster's route. Transform must run after children and edges are
 * added, because Search and the edge ratings read Graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OptimeTable.Core.Topology;
using OptimeTable.Core.Passengers;
using System.Text;

namespace OptimeTable.Core.Library.Graph
{
    public class Cluster
    {
        public List<Cluster> Children = new List<Cluster>();
        protected List<ClusterEdge> Edges = new List<ClusterEdge>();
        private Dictionary<Cluster, List<ClusterEdge>> OutputEdges = new Dictionary<Cluster, List<ClusterEdge>>();
        protected GraphNeighbourRepresentation<Cluster> Graph = null;
        private Dictionary<Cluster, Station> OutputPoints = new Dictionary<Cluster, Station>();
        private Dictionary<Cluster, Station> InputPoints = new Dictionary<Cluster, Station>();
        /// <summary>
        /// Routes keyed by start cluster, then end cluster; callers get copies, so dequeuing a
        /// result leaves the cached queue intact.
        /// </summary>
        protected Dictionary<Cluster, Dictionary<Cluster, Queue<Cluster>>> RoutesCache = new Dictionary<Cluster, Dictionary<Cluster, Queue<Cluster>>>();
        protected Dictionary<Station, Dictionary<Station, int>> DistancesCache = new Dictionary<Station, Dictionary<Station, int>>();
        /// <summary>
        /// Static, so every cluster shares the one map set by the NetCluster constructor;
        /// Index[s][i] is read as the level-i cluster holding station s, and Index[s][i-1] as its
        /// child one level down.
        /// </summary>
        protected static Dictionary<Station, Cluster[]> Index;
        public Cluster Parent;
        /// <summary>
        /// Built once on first ToString and not rebuilt if Children changes afterwards.
        /// </summary>
        protected string _toString = null;

        /// <summary>
        /// Upper bound on the levels scanned by GetDistanceBetweenEndpoints.
        /// </summary>
        protected virtual int Level {
            get {
                return 2;
            }
        }

        public virtual void AddChild(Cluster c) {
            Children.Add(c);
            c.Parent = this;
        }

        /// <summary>
        /// Only the first edge for an ordered pair of clusters is kept; a repeat returns here
        /// instead of reaching Dictionary.Add, which would throw on a duplicate key.
        /// </summary>
        public virtual void AddEdge(ClusterEdge ce) {
            if (ce.From.HasOutputPoint(ce.To) || ce.To.HasInputPoint(ce.From)) {
                return;
            }
            Edges.Add(ce);
            ce.From.SetOutputPoint(ce.To, ce.Output);
            ce.To.SetInputPoint(ce.From, ce.Input);
        }

        public virtual void Transform() {
            Graph = GraphNeighbourRepresentation<Cluster>.TransformGraph<ClusterEdge>(Children, Edges);
        }

        protected virtual void SetOutputPoint(Cluster other, Station s) {
            OutputPoints.Add(other, s);
        }

        protected virtual void SetInputPoint(Cluster other, Station s) {
            // Re-adding the same station is ignored, but a different station for an already known
            // cluster makes Dictionary.Add throw.
            if(InputPoints.ContainsKey(other) && InputPoints[other] == s) {
                return;
            }
            InputPoints.Add(other, s);
        }

        /// <summary>
        /// One step of a candidate path: Distance is the cost accumulated so far and Previous links
        /// back so the route can be rebuilt.
        /// </summary>
        private class BFSItem
        {
            public int ClusterIndex;
            public BFSItem Previous;
            public int Distance;
            public Station InputPoint;

            public BFSItem(int clusterIndex, BFSItem previous, int distance, Station clusterPoint)
            {
                ClusterIndex = clusterIndex;
                Previous = previous;
                Distance = distance;
                InputPoint = clusterPoint;
            }
        }

        public virtual Cluster[] ClustersForStation(Station s) {
            return Index[s];
        }

        public virtual Queue<Cluster> Search(Cluster from, Cluster to) {
            if (RoutesCache.ContainsKey(from)) {
                if (RoutesCache[from].ContainsKey(to)) {
                    return IEnumerableCopy.CopyQueue<Cluster>(RoutesCache[from][to]);
                }
            }
            else {
                RoutesCache[from] = new Dictionary<Cluster, Queue<Cluster>>();
            }

            int start = Graph.Indices[from];
            int end = Graph.Indices[to];

            var store = new BFSItem[Graph.Vertices.Count];
            for (int i = 0; i < store.Length; i++) {
                store[i] = null;
            }

            var q = new Queue<BFSItem>();
            q.Enqueue(new BFSItem(start, null, 0, null));
            while (q.Count > 0) {
                BFSItem p = q.Dequeue();
                Cluster current = Graph.Vertices[p.ClusterIndex];

                // A step is kept only if it is the first or a cheaper arrival at that vertex;
                // otherwise it is dropped, so the queue empties once no cost improves.
                if (store[p.ClusterIndex] == null || p.Distance < store[p.ClusterIndex].Distance) {
                    store[p.ClusterIndex] = p;
                    foreach (int c in Graph.GetNeighbours(p.ClusterIndex)) {
                        Cluster neighbour = Graph.Vertices[c];

                        // The start vertex has no entry point, so crossing it adds nothing; for
                        // later vertices the cost of crossing from the input point of the previous
                        // cluster to the output toward the neighbour is added.
                        int cpDist = 0;
                        if (p.Previous != null) {
                            cpDist = current.GetDistanceBetweenEndpoints(current.GetInputPoint(Graph.Vertices[p.Previous.ClusterIndex]), current.GetOutputPoint(neighbour));
                        }
                        q.Enqueue(new BFSItem(c, p, p.Distance + cpDist + Graph.EdgeRating(current, neighbour), neighbour.GetInputPoint(current)));
                    }
                }
            }


            var route = new Stack<BFSItem>();

            // If end was never reached, store[end] is null and an empty route is returned and
            // cached.
            BFSItem iterator = store[end];
            while (iterator != null) {
                route.Push(iterator);
                iterator = iterator.Previous;
            }

            var ret = new Queue<Cluster>();
            while (route.Count > 0) {
                ret.Enqueue(Graph.Vertices[route.Pop().ClusterIndex]);
            }

            RoutesCache[from][to] = ret;

            return IEnumerableCopy.CopyQueue<Cluster>(ret);
        }

        public virtual int GetDistanceBetweenEndpoints(Station from, Station to) { 
            if (DistancesCache.ContainsKey(from)) {
                if (DistancesCache[from].ContainsKey(to)) {
                    return DistancesCache[from][to];
                }
            }
            else {
                DistancesCache.Add(from, new Dictionary<Station, int>());
            }

            int dist = 0;
            // Levels are checked from the bottom up, and the first one where both stations share a
            // cluster is used; if none up to Level does, the distance stays 0.
            for (int i = 1; i <= Level; i++) {
                if (Index[from][i] == Index[to][i]) {
                    Queue<Cluster> route = Index[from][i].Search(Index[from][i - 1], Index[to][i - 1]);
                    Cluster ci = null, previous = null;

                    // For a route A, B, C this adds rating(A,B), rating(B,C) and B's crossing cost
                    // from its input from A to its output toward C; only inner clusters add a
                    // crossing cost.
                    foreach (Cluster next in route) {
                        if (previous != null) {
                            dist += Index[from][i].GetEdgeBetween(previous, next);
                        }

                        if (ci != null) {
                            dist += previous.GetDistanceBetweenEndpoints(previous.GetInputPoint(ci), previous.GetOutputPoint(next));
                        }

                        ci = previous;
                        previous = next;
                    }


                    break;
                }
            }

            DistancesCache[from][to] = dist;
            return dist;
        }

        public virtual Station GetInputPoint(Cluster from) {
            return InputPoints[from];
        }

        public virtual Station GetOutputPoint(Cluster to) {
            return OutputPoints[to];
        }
        
        public virtual bool HasInputPoint(Cluster from) {
            return InputPoints.ContainsKey(from);
        }

        public virtual bool HasOutputPoint(Cluster to) {
            return OutputPoints.ContainsKey(to);
        }

        private int GetEdgeBetween(Cluster from, Cluster to) {
            return Graph.EdgeRating(from, to);
        }

        /// <summary>
        /// Appends q2 to q1 in order and returns q1 itself, which is changed in place.
        /// </summary>
        public static Queue<Station> MergeQueuesIntoFirst(Queue<Station> q1, Queue<Station> q2) {
            foreach (Station s in q2) {
                q1.Enqueue(s);
            }

            return q1;
        }

        public override string ToString() {
            if (_toString != null)
                return _toString;

            StringBuilder sb = new StringBuilder();

            // Gives the children's texts joined by ", ", with a trailing ", ".
            foreach (var child in Children) {
                sb.Append(child.ToString()).Append(',').Append(' ');
            }
            
            _toString = sb.ToString();

            return _toString;
        }
    }
}
