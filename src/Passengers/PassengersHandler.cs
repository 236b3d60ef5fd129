using OptimeTable.Core.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OptimeTable.Core.Passengers
{
    /// <summary>
    /// Класс, реализующий очередь пассажиров, ожидающих перехода с одной вершины на другую.
    /// </summary>
    public class PassengersHandler
    {
        /// <summary>
        /// Slot t holds passengers due at time t. The list grows on demand, so its length follows
        /// the largest time pushed.
        /// </summary>
        private List<Queue<Passenger>> _passengers = new List<Queue<Passenger>>();

        private ITimer _timer;

        public PassengersHandler(ITimer timer)
        {
            _timer = timer;
        }

        /// <summary>
        /// Возвращает очередь пассажиров, запланированных для текущего времени прибытия.
        /// </summary>
        /// <returns></returns>
        public Queue<Passenger> GetForTime()
        {
            return GetForTime(_timer.Time);
        }

        /// <summary>
        /// Возвращает очередь пассажиров, запланированных для данного времени прибытия.
        /// </summary>
        /// <param name="time">Время прибытия в мсек</param>
        /// <returns></returns>
        public Queue<Passenger> GetForTime(int time)
        {
            // A time past the end gets a fresh queue that is not stored, so anything enqueued into
            // it is lost. A negative time throws.
            if (time < _passengers.Count)
            {
                return _passengers[time];
            }
            else return new Queue<Passenger>();
        }

        /// <summary>
        /// Расширяет список пассажиров до указанного индекса.
        /// </summary>
        /// <param name="demandedIndex">Необходимый индекс, до которого следует гарантировать наличие элемента.</param>
        private void ExpandPassengers(int demandedIndex)
        {
            // For example, with Count 3 and demandedIndex 5, slots 3, 4 and 5 are added.
            if (_passengers.Count <= demandedIndex)
            {
                for (var i = _passengers.Count; i <= demandedIndex; i++)
                {
                    _passengers.Add(new Queue<Passenger>());
                }
            }

            // Replaces a slot that holds null, so the Enqueue calls always get a queue.
            if (_passengers[demandedIndex] == null)
            {
                _passengers[demandedIndex] = new Queue<Passenger>();
            }
        }

        /// <summary>
        /// Добавляет пассажира в очередь.
        /// </summary>
        /// <param name="passenger">Пассажир.</param>
        /// <param name="time">Время прибытия в мсек.</param>
        public void PushPassenger(Passenger passenger, int time)
        {
            ExpandPassengers(time);
            _passengers[time].Enqueue(passenger);
        }

        /// <summary>
        /// Добавляет пассажиров в очередь.
        /// </summary>
        /// <param name="passengers">Пассажиры.</param>
        /// <param name="time">Время прибытия в мсек.</param>
        public void PushPassengers(IEnumerable<Passenger> passengers, int time)
        {
            ExpandPassengers(time);

            foreach (var passenger in passengers)
            {
                _passengers[time].Enqueue(passenger);
            }
        }

        public void PushVirtualEdgePassenger(Passenger passenger)
        {
            // Throws if the current item is not an ItineraryVirtualItem. Time 100 with
            // TransferTime 30 queues the passenger at slot 130.
            var time = _timer.Time + ((ItineraryVirtualItem)passenger.Journey.CurrentItem).TransferTime;
            ExpandPassengers(time);
            _passengers[time].Enqueue(passenger);
        }
    }
}
