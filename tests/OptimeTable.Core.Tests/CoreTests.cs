/*
 * xUnit tests for a small transit library, covering graph building, Graphviz export, clustered
 * path search, passenger itineraries, boarding and alighting, departure timetables, the time-keyed
 * passenger queue, typed adjacency and a timetable state machine. Every test builds fresh fixtures
 * from the Branch and Transfer helpers, whose edges are added in both directions. Passengers are
 * timed through a settable Clock rather than real time. WaitingPassenger gives a passenger an
 * itinerary and places them at their origin, so a Link can board them and later drop them off
 * through PassengerTransferHandler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using OptimeTable.Core.Interface;
using OptimeTable.Core.Library;
using OptimeTable.Core.Library.Graph;
using OptimeTable.Core.Passengers;
using OptimeTable.Core.Timetable;
using OptimeTable.Core.Topology;
using Xunit;
using Graph = OptimeTable.Core.Topology.Graph;

namespace OptimeTable.Core.Tests
{
    /// <summary>
    /// Задания библиотеки. Все тесты в одном классе: NetCluster хранит статический индекс станций.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Settable ITimer, so a test decides which time PassengersHandler treats as the present.
        /// </summary>
        private class Clock : ITimer
        {
            public int Time { get; set; }
        }

        /// <summary>
        /// Station i is named "S" + i and sits at index i, so fixtures and assertions can address
        /// stations by number.
        /// </summary>
        private static List<Station> Stations(int count)
        {
            return Enumerable.Range(0, count).Select(i => new Station(i, "S" + i)).ToList();
        }

        /// <summary>
        /// Each triple is {from, to, rating}, and a reversed copy with the same rating is added:
        /// {0, 1, 2} yields {0, 1, 2} and {1, 0, 2}.
        /// </summary>
        private static int[][] BothWays(params int[][] edges)
        {
            return edges.SelectMany(e => new[] { e, new[] { e[1], e[0], e[2] } }).ToArray();
        }

        /// <summary>
        /// 0–1–2–3 (линия A), 5–4–2–6 (линия B) и отдельно 7–8.
        /// </summary>
        private static Graph Branch()
        {
            return GraphHelper.Build(Stations(9),
                BothWays(new[] { 0, 1, 2 }, new[] { 1, 2, 3 }, new[] { 2, 3, 4 }, new[] { 2, 4, 1 }, new[] { 4, 5, 2 }, new[] { 2, 6, 5 }, new[] { 7, 8, 1 }),
                new[] { "A", "B" }, new[] { new[] { 0, 1, 2, 3 }, new[] { 5, 4, 2, 6 } }, 2, "branch");
        }

        /// <summary>
        /// 0–1–2 (линия A), 3–4–5 (линия B) и пешая пересадка 2↔3.
        /// </summary>
        private static Graph Transfer()
        {
            var graph = GraphHelper.Build(Stations(6),
                BothWays(new[] { 0, 1, 2 }, new[] { 1, 2, 3 }, new[] { 3, 4, 2 }, new[] { 4, 5, 3 }),
                new[] { "A", "B" }, new[] { new[] { 0, 1, 2 }, new[] { 3, 4, 5 } }, 2, "transfer");
            Walk(graph, 2, 3, 4);
            return graph;
        }

        /// <summary>
        /// The walking edge goes into the source station's neighbours and into graph.Edges, so both
        /// per-station lookups and code reading the graph's edge list see it.
        /// </summary>
        private static void Walk(Graph graph, int from, int to, int rating)
        {
            foreach (var edge in new[] { new VirtualEdge(graph.Stations[from], graph.Stations[to], rating), new VirtualEdge(graph.Stations[to], graph.Stations[from], rating) })
            {
                edge.From.AddNeighbour(edge);
                graph.Edges.Add(edge);
            }
        }

        private static Passenger WaitingPassenger(NetCluster net, Station from, Station to, PassengersHandler handler)
        {
            // The journey is advanced one step before the passenger is set at the origin with the
            // handler.
            var passenger = ClusterHelper.GetItinerary(net, new PassengerRequirement { From = from, To = to });
            passenger.Journey.MoveOn();
            from.SetPassenger(passenger, handler);
            return passenger;
        }

        [Fact]
        public void BuildGivesStationsTheirEdgesAndLinesBothRoutes()
        {
            var graph = Branch();
            var s = graph.Stations;
            var line = graph.Lines[1];

            // The rating is the third element of the edge triple {1, 2, 3}; S0 and S2 get no edge
            // because only adjacent pairs are listed.
            Assert.Equal(3, s[1].GetEdgeFor(s[2]).Rating);
            Assert.Null(s[0].GetEdgeFor(s[2]));
            Assert.Equal(new[] { s[5], s[4], s[2], s[6] }, line.Route.Sequence);
            Assert.Equal(new[] { s[6], s[2], s[4], s[5] }, line.ReverseRoute.Sequence);
            // Line B's length is the sum of its ratings: 5–4 is 2, 4–2 is 1 and 2–6 is 5, giving
            // 8.
            Assert.Equal(8, line.GetLineLength());
        }

        [Fact]
        public void GraphvizExportColoursStationsAndEdgesByLine()
        {
            var stream = new MemoryStream();
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE, 0.5 would format as "0,5", so the assertions below check that the
            // weights are written with a dot whatever the culture; the finally block restores the
            // culture for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                GraphHelper.PrintToGVFile(Branch(), new StreamWriter(stream), line => line.Name == "A" ? Color.Red : Color.Blue);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            var dot = Encoding.UTF8.GetString(stream.ToArray());

            Assert.StartsWith("strict digraph branch {", dot);
            Assert.Contains("\"S0\"[shape=\"circle\", style=\"filled\", fillcolor=\"#ff0000;1\"]", dot);
            // S2 lies on both lines, so it is drawn wedged with equal shares of red and blue,
            // while S0 on line A alone is filled with a single colour at weight 1.
            Assert.Contains("\"S2\"[shape=\"circle\", style=\"wedged\", fillcolor=\"#ff0000;0.5:#0000ff;0.5\"]", dot);
            Assert.Contains("\"S4\" -> \"S2\" [color=\"#0000ff\"]", dot);
        }

        [Fact]
        public void ClusterizedNetworkRoutesAcrossBranchAndCallerGroups()
        {
            var graph = Branch();
            var s = graph.Stations;
            var net = ClusterHelper.Clusterize(graph, group => { });

            // The route changes from line A to line B at S2, and S7 is unreachable because S7–S8
            // is a separate component.
            Assert.Equal(new[] { s[0], s[1], s[2], s[4], s[5] }, net.Search(s[0], s[5]));
            Assert.Throws<PathNotFoundException>(() => net.Search(s[0], s[7]));

            net = ClusterHelper.Clusterize(graph, group =>
            {
                group(new[] { s[0], s[1] });
                group(new[] { s[4], s[5] });
            });

            Assert.Equal(new[] { s[0], s[1], s[2], s[3] }, net.Search(s[0], s[3]));
            Assert.Equal(new[] { s[5], s[4], s[2], s[1], s[0] }, net.Search(s[5], s[0]));
            // Stations 0 to 6 form one connected component, so every ordered pair, including a
            // station with itself, must give a route that starts and ends at the requested
            // stations.
            foreach (var from in s.Take(7))
            {
                foreach (var to in s.Take(7))
                {
                    var route = net.Search(from, to);
                    Assert.Equal(from, route.First());
                    Assert.Equal(to, route.Last());
                }
            }

            var hub = Transfer();
            var h = hub.Stations;
            Walk(hub, 1, 3, 1);
            // With the extra 1↔3 walk, the route via S3 totals 2+1+2+3 = 8 in ratings, against
            // 2+3+4+2+3 = 14 through S2.
            Assert.Equal(new[] { h[0], h[1], h[3], h[4], h[5] }, ClusterHelper.Clusterize(hub, group => { }).Search(h[0], h[5]));
        }

        [Fact]
        public void ItineraryFollowsRouteAndWalksVirtualEdgeThroughHandler()
        {
            var graph = Branch();
            var passenger = ClusterHelper.GetItinerary(ClusterHelper.Clusterize(graph, group => { }),
                new PassengerRequirement { From = graph.Stations[0], To = graph.Stations[5], Arrival = 90 });

            Assert.Equal(90, passenger.Head.Arrival);
            Assert.Equal(graph.Stations[0], passenger.Head.Station);
            // ToString lists the station names in order, each followed by ", ".
            Assert.Equal("S0, S1, S2, S4, S5, ", passenger.ToString());

            var transfer = Transfer();
            var s = transfer.Stations;
            var handler = new PassengersHandler(new Clock { Time = 10 });
            var walker = WaitingPassenger(ClusterHelper.Clusterize(transfer, group => { }), s[0], s[5], handler);
            // The third argument is the departure time; the first MoveOn brings the link to the
            // first station of its route, S0.
            var link = new Link(transfer.Lines[0], transfer.Lines[0].Route, 0);
            link.MoveOn();
            // Boards the passengers waiting at S0 whose next stop is S1.
            PassengerTransferHandler.Transfer(s[0], link, s[1], handler, out _);
            link.MoveOn();
            link.MoveOn();
            // After two more moves the link is at S2, where the walker leaves the train for the
            // 2→3 walk.
            PassengerTransferHandler.Transfer(link, s[2], s[2], handler, out _);

            Assert.Equal("S3, S4, S5, ", walker.ToString());
            Assert.Equal(4, Assert.IsType<ItineraryVirtualItem>(walker.Journey.CurrentItem).TransferTime);
            Assert.Equal(0, s[2].PassengerCount());
            // The walker is queued at 14, the clock's 10 plus the walk's transfer time of 4.
            Assert.Same(walker, handler.GetForTime(14).Single());
        }

        [Fact]
        public void DepartureTimetableCompletesEveryStationOfTheRoute()
        {
            var line = Branch().Lines[0];
            var link = new Link(line, line.Route, 480);
            var timetable = new DepartureTimetable();
            // The timetable is seeded with the link's first departure, and Complete derives the
            // rest.
            timetable.Departures.Add(new TimetableItem(null, link.Departure, link[0], null, link));
            timetable.Complete();

            // Each departure adds the next edge's rating: 480 +2 = 482, +3 = 485, +4 = 489.
            Assert.Equal(new int?[] { 480, 482, 485, 489 }, timetable.Items.Select(item => item.Departure));
            Assert.Equal(line.Route.Sequence, timetable.Items.Select(item => item.Station));
            Assert.Null(timetable.Items.Last().NextStation);
            // 485 minutes is 8:05 when the time is read as minutes since midnight.
            Assert.Equal("8:05 S2 (2)", timetable.Items[2].ToString());
        }

        [Fact]
        public void PassengersBoardUpToCapacityRideAndAlight()
        {
            var graph = Branch();
            var s = graph.Stations;
            var net = ClusterHelper.Clusterize(graph, group => { });
            var handler = new PassengersHandler(new Clock());
            for (var i = 0; i < 225; i++)
            {
                WaitingPassenger(net, s[0], s[2], handler);
            }
            var link = new Link(graph.Lines[0], graph.Lines[0].Route, 0);
            link.MoveOn();

            // 225 are waiting and 220 board, filling the link with 5 left behind.
            Assert.Equal(220, PassengerTransferHandler.Transfer(s[0], link, s[1], handler, out var notFitting).Count());
            Assert.Equal(5, notFitting);
            Assert.Equal(0, link.Free);

            link.MoveOn();
            // Everyone aboard is bound for S2, so no one gets off at S1.
            Assert.Empty(PassengerTransferHandler.Transfer(link, s[1], s[1], handler, out _));
            link.MoveOn();
            Assert.Throws<Exception>(() => link.RemovePassengersFor(s[2], 1));
            // All 220 get off at S2, their destination, so the link empties and none of them stays
            // waiting at the station.
            Assert.Equal(220, PassengerTransferHandler.Transfer(link, s[2], s[2], handler, out _).Count());
            Assert.Equal(0, link.Engaged);
            Assert.Equal(0, s[2].PassengerCount());

            var next = new Link(graph.Lines[0], graph.Lines[0].Route, 10);
            next.MoveOn();
            // A later link picks up the 5 left behind, and all of them fit.
            PassengerTransferHandler.Transfer(s[0], next, s[1], handler, out notFitting);
            Assert.Equal(0, notFitting);
            Assert.Equal(5, next.Engaged);
            // Reset empties the link and sets Free back to full Capacity.
            next.Reset();
            Assert.Equal(0, next.PassengerCount());
            Assert.Equal(next.Capacity, next.Free);

            // The two routes of a line need not mirror each other: this reverse route has three
            // stations and the forward route has two.
            var shortcut = new Line("C", new LineRoute(new List<Station> { s[1], s[2] }), new LineRoute(new List<Station> { s[3], s[2], s[1] }));
            var back = new Link(shortcut, shortcut.ReverseRoute, 0);
            back.MoveOn();
            back.MoveOn();
            back.MoveOn();
            // Three moves along S3, S2, S1 end the trip, and the link stays at the last station.
            Assert.True(back.Finished());
            Assert.Equal(s[1], back.CurrentStation);
        }

        [Fact]
        public void PassengersHandlerQueuesPassengersByTime()
        {
            var clock = new Clock();
            var handler = new PassengersHandler(clock);
            Passenger first = new Passenger(), second = new Passenger(), third = new Passenger();
            handler.PushPassenger(first, 5);
            // Passengers pushed for the same time keep their insertion order.
            handler.PushPassengers(new[] { second, third }, 5);

            Assert.Equal(new[] { first, second, third }, handler.GetForTime(5));
            clock.Time = 5;
            // With no argument, GetForTime reads the clock and returns the same collection
            // instance as an explicit call for that time.
            Assert.Same(handler.GetForTime(5), handler.GetForTime());
            Assert.Empty(handler.GetForTime(3));
            Assert.Empty(handler.GetForTime(6));
        }

        [Fact]
        public void TypedAdjacencyTellsVirtualEdgesFromPlainOnes()
        {
            var graph = Transfer();
            var s = graph.Stations;
            var typed = GraphNeighbourRepresentationTypedEdges<Station>.TransformGraph(graph.Stations, graph.Edges);

            Assert.Equal(typeof(Edge), typed.GetEdgeType(s[1], s[2]));
            // The 3→2 walk added by Walk is reported as a VirtualEdge, and the track edge 1→2 as a
            // plain Edge.
            Assert.Equal(typeof(VirtualEdge), typed.GetEdgeType(s[3], s[2]));
            Assert.False(typed.ContainsEdge(s[2], s[4]));
        }

        [Fact]
        public void TimetableAutomatonMovesOnlyForward()
        {
            var automaton = new TimetableAutomaton();
            Assert.Equal(TimetableStates.Iterating, automaton.GetState());
            // From Iterating only GiveLast is allowed; Quit throws.
            Assert.Throws<NotImplementedException>(() => automaton.Quit());

            automaton.GiveLast();
            Assert.Equal(TimetableStates.ReturningTheLast, automaton.GetState());
            Assert.Throws<NotImplementedException>(() => automaton.GiveLast());

            // After ReturningTheLast, Quit leads to Quitting.
            automaton.Quit();
            Assert.Equal(TimetableStates.Quitting, automaton.GetState());
        }
    }
}
