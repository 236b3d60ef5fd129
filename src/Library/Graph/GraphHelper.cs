/*
 * Builds a topology graph from index arrays and writes it as a Graphviz DOT digraph whose colors
 * show which lines use each station and edge. Build turns index triples and routes into Edge and
 * Line objects. PrintToGVFile picks one color per line, then uses the helpers below to fill each
 * station node and stroke each edge with the colors of every line that passes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using OptimeTable.Core.Interface;
using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Library.Graph
{
    public static class GraphHelper
    {
        /// <summary>
        /// Each edges entry is {from index, to index, third value passed to Edge}, indexing into
        /// stations, and only the source station gets the edge as a neighbour. lineNames and
        /// lineRoutes are parallel arrays. Each route yields a forward and a reversed sequence, so
        /// route {2, 5, 7} gives stations 2, 5, 7 and 7, 5, 2.
        /// </summary>
        public static Topology.Graph Build(List<Station> stations, int[][] edges, string[] lineNames, int[][] lineRoutes, int availableVehicles, string graphName)
        {
            List<Edge> arcs = new List<Edge>(edges.Length);
            List<Line> lines = new List<Line>();
            foreach (int[] edge in edges)
            {
                Edge arc = new Edge(stations[edge[0]], stations[edge[1]], edge[2]);
                arcs.Add(arc);
                stations[edge[0]].AddNeighbour(arc);
            }

            for (int i = 0; i < lineNames.Length; i++)
            {
                List<Station> seq = new List<Station>(lineRoutes[i].Length), revSeq = new List<Station>(lineRoutes[i].Length);
                for (int j = 0; j < lineRoutes[i].Length; j++)
                {
                    seq.Add(stations[lineRoutes[i][j]]);
                    revSeq.Add(stations[lineRoutes[i][lineRoutes[i].Length - j - 1]]);
                }
                lines.Add(new Line(lineNames[i], new LineRoute(seq), new LineRoute(revSeq)));
            }

            return new Topology.Graph(stations, arcs, lines, availableVehicles, graphName);
        }

        public static void PrintToGVFile(Topology.Graph graph, StreamWriter writer, Func<Line, Color> colorProvider = null)
        {
            Dictionary<Line, Color> linesColors = new Dictionary<Line, Color>();
            Dictionary<Station, IEnumerable<Color>> stationColors = new Dictionary<Station, IEnumerable<Color>>();

            // Without a provider, each line gets a random RGB color. Colors are stored in
            // linesColors once, so a line keeps the same color throughout one file.
            if (colorProvider == null)
            {
                Random rand = new Random();
                colorProvider = anyLine => Color.FromArgb(rand.Next(256), rand.Next(256), rand.Next(256));
            }

            foreach (Line line in graph.Lines)
            {
                linesColors.Add(line, colorProvider(line));
            }

            // A semicolon and line break are written before every statement but the first, so the
            // last node and the last edge end without one.
            bool isFirst = true;
            writer.WriteLine(string.Format("strict digraph {0} {{", graph.Name));

            foreach (Station s in graph.Stations)
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    writer.WriteLine(';');
                }

                stationColors.Add(s, GetColorsForStation(graph, s, linesColors));

                // Stations on at most one line are filled plainly, while stations shared by
                // several lines are drawn as wedges, one per line color.
                writer.Write(string.Format("\t \"{0}\"[shape=\"circle\", style=\"{1}\", fillcolor=\"{2}\"]",
                    s.Name,
                    stationColors[s].Count() <= 1 ? "filled" : "wedged",
                    GetStationColorListAsString(stationColors[s])));
            }

            writer.WriteLine();
            isFirst = true;
            foreach (Edge edge in graph.Edges)
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    writer.WriteLine(';');
                }

                writer.Write(string.Format("\"{0}\" -> \"{1}\" [color=\"{2}\"]",
                    edge.From.Name,
                    edge.To.Name,
                    GetEdgeColorListAsString(GetColorsForEdge(graph, edge, linesColors))));
            }
            
            writer.WriteLine('}');
            // Closing the writer here means the caller cannot write to it afterwards.
            writer.Close();
        }

        /// <summary>
        /// This query is lazy, so it runs again against graph.Lines each time it is enumerated,
        /// both for the Count and for the color string.
        /// </summary>
        public static IEnumerable<Color> GetColorsForStation(Topology.Graph graph, Station station, Dictionary<Line, Color> linesColors)
        {
            return from line in graph.Lines
                   where line.ReverseRoute.Sequence.Contains(station) || line.Route.Sequence.Contains(station)
                   select linesColors[line];
        }

        public static IEnumerable<Color> GetColorsForEdge(Topology.Graph graph, Edge edge, Dictionary<Line, Color> linesColors)
        {
            return from line in graph.Lines
                   where line.Route.EdgeSequence.Contains(edge) || line.ReverseRoute.EdgeSequence.Contains(edge)
                   select linesColors[line];
        }

        /// <summary>
        /// Joins colors as "#rrggbb;weight" pairs separated by colons, giving each color an equal
        /// share; with three colors, each gets weight 1/3. Invariant culture keeps the decimal
        /// separator a dot, and an empty sequence yields an empty string.
        /// </summary>
        public static string GetStationColorListAsString(IEnumerable<Color> colors)
        {
            StringBuilder sb = new StringBuilder();
            bool isFirst = true;

            double weight = 1.0 / colors.Count();
            foreach (Color color in colors)
            {
                if (!isFirst)
                {
                    sb.Append(':');
                }
                else
                {
                    isFirst = false;
                }

                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0};{1}", ColorToHexString(color), weight));
            }

            return sb.ToString();
        }

        public static string GetEdgeColorListAsString(IEnumerable<Color> colors)
        {
            StringBuilder sb = new StringBuilder();
            bool isFirst = true;

            foreach (Color color in colors)
            {
                if (!isFirst)
                {
                    sb.Append(':');
                }
                else
                {
                    isFirst = false;
                }

                sb.Append(ColorToHexString(color));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes each channel as two lowercase hex digits and drops alpha, so R 255, G 0, B 16
        /// gives "#ff0010".
        /// </summary>
        public static String ColorToHexString(Color color)
        {
            return string.Format("#{0}{1}{2}", color.R.ToString("x2"), color.G.ToString("x2"), color.B.ToString("x2"));
        }
    }
}
