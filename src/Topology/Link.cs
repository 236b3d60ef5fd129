/*
 * One scheduled run of a line along a route starting at Departure, shown in hours and minutes via
 * Formatters.FromTime. The position is CurrentIndex, -1 before the first stop, advanced by MoveOn.
 * Passengers on board are grouped by the station where they get off. SetPassengers boards
 * passengers and moves each journey forward while its stops match the upcoming stations.
 * RemovePassengersFor unloads a station's whole group, and Reset clears position and passengers so
 * the run can be replayed.
 */
using System.Linq;
using System.Collections.Generic;
using OptimeTable.Core.Interface;
using OptimeTable.Core.Library;
using OptimeTable.Core.Passengers;

namespace OptimeTable.Core.Topology
{
    public class Link : IPassengerContainer
    {
        /// <summary>
        /// Capacity starts at this value and its setter is private.
        /// </summary>
        private const int DEFAULT_CAPACITY = 220;

        public Line Line;
        public int Departure;
        public int CurrentIndex;

        private int _capacity = DEFAULT_CAPACITY;

        public int Capacity {
            get
            {
                return _capacity;
            }
            private set
            {
                _capacity = value;
            }
        }

        /// <summary>
        /// Capacity minus engaged; the boarding methods here don't compare against it, so keeping
        /// boarding within Free is left to the caller.
        /// </summary>
        public int Free {
            get
            {
                return Capacity - engaged;
            }
        }

        public int Engaged{
            get
            {
                return engaged;
            }
        }
        private int engaged = 0;

        /// <summary>
        /// One list per route station, created in the Route setter, holding the passengers who get
        /// off there.
        /// </summary>
        private Dictionary<Station, List<Passenger>> passengers = new Dictionary<Station, List<Passenger>>();

        private LineRoute _Route;

        /// <summary>
        /// -1 means the run hasn't reached its first station, so CurrentStation throws until MoveOn
        /// is called.
        /// </summary>
        public Link()
        {
            CurrentIndex = -1;
        }

        public Link(Line line, LineRoute route, int departureTime) : this()
        {
            Line = line;
            Route = route;
            Departure = departureTime;
        }

        public Station this[int index]
        {
            get
            {
                return Route.Sequence[index];
            }
        }

        public LineRoute Route
        {
            get {
                return _Route;
            }
            set
            {
                // A route listing a station twice, or a second assignment sharing stations, makes
                // Dictionary.Add throw.
                foreach (var station in value.Sequence)
                {
                    passengers.Add(station, new List<Passenger>());
                }

                _Route = value;
            }
        }

        public Station CurrentStation
        {
            get {
                return Route.Sequence[CurrentIndex];
            }
        }

        public Station NextStation
        {
            // Throws at the terminal, where CurrentIndex + 1 is past the end.
            get
            {
                return Route.Sequence[CurrentIndex + 1];
            }
        }

        public Station TerminalStation
        {
            get
            {
                return Route.Sequence.Last();
            }
        }

        public void Reset()
        {
            CurrentIndex = -1;
            engaged = 0;

            foreach (var list in passengers)
            {
                list.Value.Clear();
            }
        }

        /// <summary>
        /// The first call moves from -1 to 0; once at the last index the index stays there and is
        /// returned unchanged.
        /// </summary>
        public int MoveOn()
        {
            if (!Finished())
            {
                ++CurrentIndex;
            }

            return CurrentIndex;
        }

        /// <summary>
        /// For an empty route Count - 1 is -1, so a fresh link already counts as finished.
        /// </summary>
        public bool Finished()
        {
            return CurrentIndex == Route.Sequence.Count - 1;
        }

        public bool Started()
        {
            return CurrentIndex >= 0;
        }

        public int PassengerCount()
        {
            int total = 0;

            foreach (var step in passengers)
            {
                total += step.Value.Count;
            }

            return total;
        }

        public IEnumerable<Passenger> GetPassengersFor(Station station)
        {
            return passengers[station];
        }

        public void SetPassengers(IEnumerable<Passenger> newPassengers, PassengersHandler handler)
        {
            SetPassengers(newPassengers, handler, newPassengers.Count());
        }

        /// <summary>
        /// At most limit passengers board, and each one adds to engaged. Example: at index 1 of
        /// route A, B, C, D, a passenger whose next stops are C, D, E matches C and D, has the
        /// journey advanced twice, and is filed under D; a passenger whose next stop isn't C is
        /// filed under the current station.
        /// </summary>
        public void SetPassengers(IEnumerable<Passenger> newPassengers, PassengersHandler handler, int limit)
        {
            int index = 0;

            foreach (Passenger passenger in newPassengers)
            {
                if (index == limit)
                    break;

                ItineraryItem itinerary = null;

                for (int i = CurrentIndex + 1; i < _Route.Sequence.Count; i++)
                {
                    PassengerJourney journey = passenger.Journey;

                    if (journey.Finished() || journey.CurrentItem.Station != _Route.Sequence[i])
                    {
                        break;
                    }

                    itinerary = journey.CurrentItem;
                    journey.MoveOn();
                }

                if (itinerary != null)
                {
                    passengers[itinerary.Station].Add(passenger);
                }
                else
                {
                    passengers[CurrentStation].Add(passenger);
                }

                ++index;
                ++engaged;
            }
        }

        /// <summary>
        /// count must equal the whole group for that station, otherwise this throws; then the group
        /// is cleared and engaged drops by its size.
        /// </summary>
        public void RemovePassengersFor(Station station, int count)
        {
            if (count != passengers[station].Count)
            {
                throw new System.Exception("Nonsensual situation: all the passengers have to leave");
            }

            engaged -= passengers[station].Count;

            passengers[station].Clear();
        }

        /// <summary>
        /// Files the passenger under the station of its journey's current item without advancing
        /// the journey; a station not on the route makes the indexer throw.
        /// </summary>
        public void SetPassenger(Passenger passenger, PassengersHandler handler)
        {
            passengers[passenger.Journey.CurrentItem.Station].Add(passenger);
            engaged++;
        }

        /// <summary>
        /// For example, line "L1" from A (1) to D (4) departing at 425 prints "L1: A (1) -&gt; D
        /// (4) (7:05)".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}: {1} -> {2} ({3})",
                Line.ToString(),
                _Route.Sequence[0],
                _Route.Sequence.Last(),
                Formatters.FromTime(Departure)
            );
        }
    }
}
