/*
 * Holds the passenger-side data: itinerary item types that make up a journey, and copy helpers for
 * sequences and queues. A passenger tracks its own clock, waiting time and place while it follows
 * a PassengerJourney.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Passengers
{
    public static class IEnumerableCopy
    {
        /// <summary>
        /// Takes a snapshot into a new array, enumerating the source twice: once to count and once
        /// to copy.
        /// </summary>
        public static IEnumerable<T> Copy<T>(this IEnumerable<T> toCopy)
        {
            T[] array = new T[toCopy.Count()];
            int i = 0;

            foreach (T item in toCopy)
            {
                array[i++] = item;
            }

            return array;
        }

        /// <summary>
        /// A Queue enumerates from front to back, so the copy dequeues in the same order.
        /// </summary>
        public static Queue<T> CopyQueue<T>(Queue<T> toCopy)
        {
            Queue<T> queue = new Queue<T>();
            foreach (T item in toCopy)
            {
                queue.Enqueue(item);
            }

            return queue;
        }
    }

    public class ItineraryItem
    {
        private Station _station;

        public Station Station
        {
            get { return _station; }
            set { _station = value;  }
        }

        public override string ToString()
        {
            return Station.ToString();
        }
    }

    public class ItineraryStartItem : ItineraryItem
    {
        private int _arrival;

        public int Arrival
        {
            get { return _arrival; }
            set { _arrival = value; }
        }
    }

    public class ItineraryVirtualItem : ItineraryItem 
    {
        private int _transferTime;

        public int TransferTime
        {
            get { return _transferTime;  }
            set { _transferTime = value; }
        }
    }

    public class Passenger
    {
        private int time;
        private int initTime;
        private int waitingTime;
        private Station place;
        private PassengerJourney _journey;

        public PassengerJourney Journey
        {
            get { return _journey; }
            set { _journey = value; }
        }

        /// <summary>
        /// Journey must be set before Head, Reset, Finished or ToString is used.
        /// </summary>
        public ItineraryStartItem Head
        {
            get
            {
                return Journey.GetStart();
            }
        }

        /// <summary>
        /// Clears the clock fields and resets the journey but leaves the place unchanged.
        /// </summary>
        public void Reset()
        {
            time = 0;
            initTime = 0;
            waitingTime = 0;

            Journey.Reset();
        }

        public bool Finished()
        {
            return Journey.Finished();
        }

        public void InitTime(int time)
        {
            initTime = time;
            this.time = time;
        }

        /// <summary>
        /// Returns the time elapsed since the stored time: with time 10, SetTime(25) returns 15 and
        /// stores 25.
        /// </summary>
        public int SetTime(int newTime)
        {
            int diff = newTime - time;
            time = newTime;
            return diff;
        }

        /// <summary>
        /// Measured from the value given to InitTime, not from the last SetTime.
        /// </summary>
        public int GetOverallElapsedTime(int actualTime)
        {
            return actualTime - initTime;
        }

        public void AddWaitingTime(int waitingTime)
        {
            this.waitingTime += waitingTime;
        }

        public int GetWaitingTime()
        {
            return waitingTime;
        }

        public void InitPlace(Station place)
        {
            this.place = place;
        }

        /// <summary>
        /// Stores the new place and returns the one it replaces.
        /// </summary>
        public Station SetPlace(Station place)
        {
            Station old = this.place;
            this.place = place;
            return old;
        }

        public override string ToString()
        {
            return Journey.ToString();
        }
    }
}
