/*
 * Builds a six-station network with two lines, exports it as a DOT file, and clusters it to search
 * a route and plan an itinerary. It then simulates one Red-line run. Passengers are queued with
 * the handler at the departure time of their origin. The ride loop walks the timetable, advancing
 * a shared clock and the link, letting riders alight, releasing queued passengers onto the station
 * and boarding them. The clock is the handler's only time source, so it must be set before each
 * step's queries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using OptimeTable.Core.Interface;
using OptimeTable.Core.Library;
using OptimeTable.Core.Library.Graph;
using OptimeTable.Core.Passengers;
using OptimeTable.Core.Timetable;
using OptimeTable.Core.Topology;

namespace OptimeTable.Example
{
    /// <summary>
    /// Часы вызывающей программы: время в минутах.
    /// </summary>
    public class Clock : ITimer
    {
        /// <summary>
        /// Set by the ride loop to the current departure, in minutes.
        /// </summary>
        public int Time { get; set; }
    }

    public static class Program
    {
        public static void Main()
        {
            var names = new[] { "Depot", "Market", "Centre", "Park", "School", "Plant" };
            // The Select overload passes each name's index as the id, so stations[i] has id i and
            // matches the indices used in edges and the line routes.
            var stations = names.Select((name, id) => new Station(id, name)).ToList();
            // Each connection is listed twice, once per direction.
            int[][] edges =
            {
                new[] { 0, 1, 3 }, new[] { 1, 0, 3 },
                new[] { 1, 2, 4 }, new[] { 2, 1, 4 },
                new[] { 2, 3, 5 }, new[] { 3, 2, 5 },
                new[] { 4, 2, 2 }, new[] { 2, 4, 2 },
                new[] { 2, 5, 6 }, new[] { 5, 2, 6 }
            };
            // Red runs Depot, Market, Centre, Park and Blue runs School, Centre, Plant, so the two
            // lines share only Centre.
            var graph = GraphHelper.Build(stations, edges, new[] { "Red", "Blue" }, new[] { new[] { 0, 1, 2, 3 }, new[] { 4, 2, 5 } }, 2, "city");

            var dotPath = Path.Combine(Path.GetTempPath(), "city.gv");
            GraphHelper.PrintToGVFile(graph, new StreamWriter(dotPath), line => line.Name == "Red" ? Color.Red : Color.Blue);
            Console.WriteLine("DOT file: " + dotPath);

            var net = ClusterHelper.Clusterize(graph, group => { });
            Console.WriteLine("Route Depot -> Plant: " + string.Join(", ", net.Search(stations[0], stations[5]).Select(s => s.Name)));
            // With the clock counting minutes, 480 is 8:00.
            var itinerary = ClusterHelper.GetItinerary(net, new PassengerRequirement { From = stations[4], To = stations[3], Arrival = 480 });
            Console.WriteLine("Itinerary School -> Park: " + itinerary);

            var red = graph.Lines[0];
            var link = new Link(red, red.Route, 480);
            var timetable = new DepartureTimetable();
            // Only the first departure is added by hand; the printed items are read from Items
            // after Complete.
            timetable.Departures.Add(new TimetableItem(null, link.Departure, link[0], null, link));
            timetable.Complete();
            Console.WriteLine("Timetable of " + link + ":");
            foreach (var item in timetable.Items)
            {
                Console.WriteLine("  " + item);
            }

            // Пассажиры приходят на станцию к отправлению поезда.
            var clock = new Clock();
            var handler = new PassengersHandler(clock);
            var trips = new Dictionary<Passenger, string>();
            foreach (var trip in new[] { new[] { 0, 2 }, new[] { 0, 3 }, new[] { 1, 3 }, new[] { 1, 5 }, new[] { 2, 3 } })
            {
                var from = stations[trip[0]];
                var passenger = ClusterHelper.GetItinerary(net, new PassengerRequirement { From = from, To = stations[trip[1]] });
                trips.Add(passenger, from.Name + "->" + stations[trip[1]].Name);
                // First throws if the origin has no timetable item; every origin here is Depot,
                // Market or Centre, all on the Red route.
                handler.PushPassenger(passenger, (int)timetable.Items.First(item => item.Station == from).Departure);
            }

            Console.WriteLine("Ride of " + link + ":");
            foreach (var item in timetable.Items)
            {
                clock.Time = (int)item.Departure;
                link.MoveOn();
                var station = link.CurrentStation;
                // Alighting runs before queued passengers are placed on the station, so riders
                // leave before new ones start waiting.
                var alighted = PassengerTransferHandler.Transfer(link, station, station, handler, out _);

                foreach (var passenger in handler.GetForTime())
                {
                    passenger.Journey.MoveOn();
                    station.SetPassenger(passenger, handler);
                }
                // At the last stop the link is finished, so nobody boards.
                var boarded = link.Finished()
                    ? Enumerable.Empty<Passenger>()
                    : PassengerTransferHandler.Transfer(station, link, link.NextStation, handler, out _);

                Console.WriteLine("  {0} {1}: alight [{2}], board [{3}]",
                    Formatters.FromTime(clock.Time),
                    station.Name,
                    string.Join(", ", alighted.Select(p => trips[p])),
                    string.Join(", ", boarded.Select(p => trips[p])));
            }
        }
    }
}
