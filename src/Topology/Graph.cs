/*
 * Holds one transport net's stations, edges and lines, plus its vehicle count and name; the lists
 * are stored as given, so later changes to them show through.
 */
using System.Collections.Generic;

namespace OptimeTable.Core.Topology
{
    public class Graph
    {
        public List<Station> Stations { get; private set; }
        public List<Edge> Edges { get; private set; }
        public List<Line> Lines { get; private set; }
        public int AvailableVehicles { get; private set; }
        public string Name { get; private set; }

        public Graph(List<Station> stations, List<Edge> edges, List<Line> lines, int availableVehicles, string name)
        {
            Stations = stations;
            Edges = edges;
            Lines = lines;
            AvailableVehicles = availableVehicles;
            Name = name;
        }
    }
}
