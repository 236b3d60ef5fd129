/*
 * Builds a four-level cluster hierarchy over a station graph and turns a search over it into a
 * passenger itinerary. Clusterize keeps, for every station, an array of its wrapper, super
 * station, super cluster and the shared NetCluster. Virtual edges merge stations into super
 * stations, the other edges link super stations, and a caller-supplied preprocessor plus DFS group
 * super stations into super clusters. Each edge is then stored in the lowest cluster that holds
 * both of its ends, and clusters are transformed bottom-up. GetItinerary labels each station of a
 * NetCluster search by the kind of edge that reached it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OptimeTable.Core.Topology;
using OptimeTable.Core.Interface;
using OptimeTable.Core.Passengers;

namespace OptimeTable.Core.Library.Graph
{
    public static class ClusterHelper
    {
        public static NetCluster Clusterize(Topology.Graph g, Action<Action<IEnumerable<Station>>> superStationPreprocessor)
        {
            // Slots per station are 0 for the wrapper, 1 for the super station, 2 for the super
            // cluster and 3 for the NetCluster; slots 1 and 2 are filled below.
            Dictionary<Station, Cluster[]> stationToCluster = new Dictionary<Station, Cluster[]>();
            NetCluster netCluster = new NetCluster(stationToCluster);
            
            foreach (Station s in g.Stations)
            {
                stationToCluster.Add(s, new Cluster[] { new StationWrapper(s), null, null, netCluster });
            }

            // Sorting by source ID and then target ID fixes the processing order. The query is
            // lazy, so each loop below sorts it again.
            IEnumerable<Edge> edges = g.Edges.OrderBy(x => x.From.ID).ThenBy(x => x.To.ID);

            // determining super stations
            List<Cluster> superStationsList = new List<Cluster>();
            List<ClusterEdge> superStationGraphEdgeList = new List<ClusterEdge>();
            
            // When both endpoints of a virtual edge are free, they start a new super station. A
            // free endpoint joins the other end's super station, and endpoints that already share
            // one are left alone.
            foreach (Edge arc in edges)
            {
                if (arc is VirtualEdge)
                {
                    Cluster sw1 = stationToCluster[arc.From][0], sw2 = stationToCluster[arc.To][0];
                    if (sw1.Parent == null && sw2.Parent == null)
                    {
                        SuperStationWrapper ssw = new SuperStationWrapper();
                        superStationsList.Add(ssw);
                        ssw.AddChild(sw1);
                        ssw.AddChild(sw2);
                        stationToCluster[arc.From][1] = ssw;
                        stationToCluster[arc.To][1] = ssw;
                    }
                    else if (sw1.Parent == null)
                    {
                        ((SuperStationWrapper)sw2.Parent).AddChild(sw1);
                        stationToCluster[arc.From][1] = stationToCluster[arc.To][1];
                    }
                    else if (sw2.Parent == null)
                    {
                        ((SuperStationWrapper)sw1.Parent).AddChild(sw2);
                        stationToCluster[arc.To][1] = stationToCluster[arc.From][1];
                    }
                    else if (sw1.Parent != sw2.Parent)
                        throw new NotImplementedException();
                }
            }

            // Each station untouched by virtual edges gets a super station of its own, so slot 1
            // is set for every station after this loop.
            foreach (KeyValuePair<Station, Cluster[]> pair in stationToCluster)
            {
                if (pair.Value[0].Parent == null)
                {
                    SuperStationWrapper ssw = new SuperStationWrapper();
                    superStationsList.Add(ssw);
                    pair.Value[1] = ssw;
                    ssw.AddChild(pair.Value[0]);
                }
            }

            // finding arcs between superstations
            Dictionary<Cluster, HashSet<Cluster>> superStationDelimGraph = new Dictionary<Cluster, HashSet<Cluster>>();
            // Only the first non-virtual edge per ordered pair of super stations, in ID order,
            // becomes a ClusterEdge, so its Input, Output and Rating describe that pair.
            foreach (Edge arc in edges)
            {
                if (arc is VirtualEdge)
                    continue;
                if (!superStationDelimGraph.ContainsKey(stationToCluster[arc.From][0].Parent))
                    superStationDelimGraph.Add(stationToCluster[arc.From][0].Parent, new HashSet<Cluster>());

                if (!superStationDelimGraph[stationToCluster[arc.From][0].Parent].Contains(stationToCluster[arc.To][0].Parent))
                {
                    superStationDelimGraph[stationToCluster[arc.From][0].Parent].Add(stationToCluster[arc.To][0].Parent);
                    superStationGraphEdgeList.Add(new ClusterEdge
                        {
                            From = stationToCluster[arc.From][0].Parent,
                            To = stationToCluster[arc.To][0].Parent,
                            Input = arc.To,
                            Output = arc.From,
                            Rating = arc.Rating
                        });
                }
            }

            // determining super cluster list
            GraphNeighbourRepresentation<Cluster> superStationGraph = GraphNeighbourRepresentation<Cluster>.TransformGraph<ClusterEdge>(superStationsList, superStationGraphEdgeList);
            bool[] visited = new bool[superStationsList.Count];
            List<Cluster> terminals = new List<Cluster>();
            List<Cluster> superClusters = new List<Cluster>();

            // The preprocessor receives this callback. It puts the super stations of the given
            // stations into one new super cluster, marks them visited and records their neighbours
            // as DFS start points. Stations already in a super cluster are skipped, including a
            // second station of a super station taken earlier in the same call. A call that
            // assigns nothing adds no cluster.
            Action<IEnumerable<Station>> constructSuperStations =
                (stations) =>
                {
                    Cluster newSuperCluster = new Cluster();
                    foreach (Station s in stations)
                    {
                        if (stationToCluster[s][2] != null)
                            continue;
                        Cluster superStation = stationToCluster[s][1];
                        newSuperCluster.AddChild(superStation);
                        foreach (Cluster sc in superStation.Children)
                            stationToCluster[((StationWrapper)sc).Station][2] = newSuperCluster;
                        
                        visited[superStationGraph.Indices[superStation]] = true;
                        foreach (int i in superStationGraph.GetNeighbours(superStation))
                        {
                            terminals.Add(superStationGraph.Vertices[i]);
                        }
                    }
                    if (newSuperCluster.Children.Count > 0)
                        superClusters.Add(newSuperCluster);
                };

            superStationPreprocessor.Invoke(constructSuperStations);
            
            // Unclaimed super stations with out-degree 1 are chain ends and also start DFS.
            foreach (Cluster s in superStationsList)
            {
                if (superStationGraph.VertexDegree(s) == 1 && !visited[superStationGraph.Indices[s]])
                    terminals.Add(s);
            }

            // If there is no terminal at all, DFS starts at the first unvisited super station;
            // First throws if none is left.
            if (terminals.Count == 0)
                terminals.Add(superStationsList.SkipWhile(x => visited[superStationGraph.Indices[x]]).First());

            Cluster cluster;
            foreach (Cluster t in terminals)
            {
                int index = superStationGraph.Indices[t];
                if (visited[index])
                    continue;
                superClusters.Add(cluster = new Cluster());
                DFS(superStationGraph, index, visited, superClusters, cluster);
            }

            foreach (Cluster sc in superClusters)
                netCluster.AddChild(sc);

            // Rewrites slot 2 from final membership, covering clusters made by DFS as well as
            // those made by the preprocessor.
            foreach (Cluster sc in superClusters)
            {
                foreach (Cluster c in sc.Children)
                {
                    foreach (Cluster stationWrapper in c.Children)
                    {
                        stationToCluster[((StationWrapper)stationWrapper).Station][2] = sc;
                    }
                }
            }

            // Each edge, virtual ones included, goes to the lowest level where both ends share a
            // cluster, and it links their clusters one level down. Ends in one super station match
            // at i = 1 and join two wrappers. Ends in one super cluster match at i = 2 and join
            // two super stations. Otherwise the shared NetCluster at i = 3 joins two super
            // clusters.
            foreach (Edge arc in edges)
            {
                Cluster[] list1 = stationToCluster[arc.From];
                Cluster[] list2 = stationToCluster[arc.To];
                for (int i = 1; i < list1.Length; i++)
                {
                    if (list1[i] == list2[i])
                    {
                        list1[i].AddEdge(new ClusterEdge() { From = list1[i-1], To = list2[i-1], Input = arc.To, Output = arc.From, Rating = arc.Rating });
                        break;
                    }
                }
            }

            // Super stations are transformed before their super cluster, and every super cluster
            // before the NetCluster.
            foreach (Cluster sc in superClusters)
            {
                foreach (Cluster c in sc.Children)
                {
                    c.Transform();
                }
                sc.Transform();
            }

            netCluster.Transform();

            return netCluster;
        }

        /// <summary>
        /// Grows chains of super stations into one cluster and splits them at junctions. A vertex
        /// with at most two out-neighbours hands its cluster on, while one with more joins the
        /// current cluster but opens a new one for each unvisited neighbour. Example with two-way
        /// edges: starting from terminal A, the chain A–B–C becomes one cluster. A junction J
        /// reached from X and also linked to Y and Z stays in X's cluster, while Y and Z each start
        /// their own.
        /// </summary>
        private static void DFS(GraphNeighbourRepresentation<Cluster> graph, int current, bool[] visited, List<Cluster> superClusters, Cluster currentCluster)
        {
            if (visited[current])
                throw new Exception("Forcing DFS to process already processed vertex");

            visited[current] = true;

            GraphNeighbourRepresentation<Cluster>.NeighboursList neighbours = graph.GetNeighbours(current);

            if (neighbours.Count <= 2)
            {
                currentCluster.AddChild(graph.Vertices[current]);
                foreach (int neighbour in neighbours)
                {
                    if (!visited[neighbour])
                    {
                        DFS(graph, neighbour, visited, superClusters, currentCluster);
                    }
                }
            }
            else
            {
                currentCluster.AddChild(graph.Vertices[current]);
                foreach (int neighbour in neighbours)
                {
                    if (!visited[neighbour])
                    {
                        Cluster newSuperCluster = new Cluster();
                        superClusters.Add(newSuperCluster);
                        DFS(graph, neighbour, visited, superClusters, newSuperCluster);
                    }
                }
            }
        }

        /// <summary>
        /// The first station carries the requested arrival time. A station reached over a virtual
        /// edge records that edge's rating as its transfer time, and the rest are plain items. An
        /// empty search result gives an empty journey.
        /// </summary>
        public static Passenger GetItinerary(NetCluster graphCluster, PassengerRequirement requirement)
        {
            Queue<Station> list = graphCluster.Search(requirement.From, requirement.To);
            List<ItineraryItem> itineraryItems =  new List<ItineraryItem>();
            bool isFirst = true;
            Station previous = null;

            foreach (Station station in list)
            {
                if (isFirst)
                {
                    itineraryItems.Add(new ItineraryStartItem
                        {
                            Arrival = requirement.Arrival,
                            Station = station
                        });

                    isFirst = false;
                }
                else if (previous.GetEdgeFor(station) is VirtualEdge transfer)
                {
                    itineraryItems.Add(new ItineraryVirtualItem
                    {
                        Station = station,
                        TransferTime = transfer.Rating
                    });
                }
                else
                {
                    itineraryItems.Add(new ItineraryItem
                    {
                        Station = station
                    });
                }
                // GetEdgeFor is therefore always asked for the edge between consecutive stations.
                previous = station;
            }

            return new Passenger
            {
                Journey = new PassengerJourney(itineraryItems)
            };
        }
    }
}
