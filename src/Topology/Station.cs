/*
 * A stop in the topology that keeps its outgoing edges and, for each neighbour, a
 * first-in-first-out queue of waiting passengers whose journey's current item is that neighbour.
 * SetPassengers and SetPassenger skip finished journeys and hand passengers whose current item is
 * virtual to the handler instead of queueing them. RemovePassengersFor takes passengers from the
 * front of a queue. Reset empties the queues but keeps the edges.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using OptimeTable.Core.Interface;
using OptimeTable.Core.Passengers;

namespace OptimeTable.Core.Topology
{
    public class Station : IPassengerContainer
    {
        public int ID { get; private set; }

        public string Name { get; private set; }

        private List<Edge> neighbours = new List<Edge>();

        private Dictionary<Station, Queue<Passenger>> passengers = new Dictionary<Station, Queue<Passenger>>();

        public Station(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public IEnumerator<Edge> EnumerateNeighbours()
        {
            return neighbours.GetEnumerator();
        }

        /// <summary>
        /// Each neighbour gets one queue, so a second edge to the same station makes Dictionary.Add
        /// throw.
        /// </summary>
        public void AddNeighbour(Edge e)
        {
            neighbours.Add(e);
            passengers.Add(e.To, new Queue<Passenger>());
        }

        public void Reset()
        {
            foreach (var queue in passengers)
            {
                queue.Value.Clear();
            }
        }

        public IEnumerable<Passenger> GetPassengersFor(Station station)
        {
            return passengers[station];
        }

        /// <summary>
        /// Returns the first edge to that neighbour, or null if there is none.
        /// </summary>
        public Edge GetEdgeFor(Station neighbour)
        {
            return neighbours.Find(x => x.To == neighbour);
        }

        public void SetPassengers(IEnumerable<Passenger> newPassengers, PassengersHandler handler)
        {
            foreach (Passenger passenger in newPassengers)
            {
                PassengerJourney passengerJourney = passenger.Journey;

                if (passengerJourney.Finished())
                {
                    continue;
                }

                // If the current item's station is not a neighbour, the indexer throws
                // KeyNotFoundException.
                if (!(passengerJourney.CurrentItem is ItineraryVirtualItem))
                {
                    passengers[passengerJourney.CurrentItem.Station].Enqueue(passenger);
                }
                else
                {
                    handler.PushVirtualEdgePassenger(passenger);
                }
            }
        }

        /// <summary>
        /// Removes the oldest count passengers; asking for more than are queued makes Dequeue
        /// throw.
        /// </summary>
        public void RemovePassengersFor(Station station, int count)
        {
            for (int i = 0; i < count; ++i)
            {
                passengers[station].Dequeue();
            }
        }

        /// <summary>
        /// Single-passenger form of SetPassengers with the same skip, queue and handler rules.
        /// </summary>
        public void SetPassenger(Passenger passenger, PassengersHandler handler)
        {
            PassengerJourney passengerJourney = passenger.Journey;

            if (passengerJourney.Finished())
            {
                return;
            }

            if (!(passengerJourney.CurrentItem is ItineraryVirtualItem))
            {
                passengers[passengerJourney.CurrentItem.Station].Enqueue(passenger);
            }
            else
            {
                handler.PushVirtualEdgePassenger(passenger);
            }
        }

        public int PassengerCount()
        {
            return passengers.Sum(kv => kv.Value.Count);
        }

        public override string ToString()
        {
            return String.Format("{0} ({1})", Name, ID);
        }
    }
}
