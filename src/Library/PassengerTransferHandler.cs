using OptimeTable.Core.Interface;
using OptimeTable.Core.Passengers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OptimeTable.Core.Library
{
    /// <summary>
    /// Библиотека, реализующая перенос пассажиров различными способами.
    /// </summary>
    public static class PassengerTransferHandler
    {
        /// <summary>
        /// Осуществляет передачу пассажиров из одной станции в другую (например, при отправлении поезда).
        /// </summary>
        /// <param name="from">Объект-источник пассажиров.</param>
        /// <param name="to">Объект-получатель пассажиров.</param>
        /// <param name="handler">Обработчик очереди пассажиров.</param>
        /// <param name="notFittingPassengers">Количество пассажиров, которые не влезли в объект.</param>
        /// <returns></returns>
        public static IEnumerable<Passenger> Transfer(IPassengerContainer from, IPassengerContainer to, Topology.Station forStation, PassengersHandler handler, out int notFittingPassengers)
        {
            var passengers = from.GetPassengersFor(forStation);
            // Taken while the source still holds these passengers, before RemovePassengersFor
            // changes it.
            var copy = passengers.Copy();
            to.SetPassengers(passengers, handler);
            // Removes exactly as many as were handed to the target.
            from.RemovePassengersFor(forStation, passengers.Count());
            // This overload applies no capacity limit, so it always reports zero left behind.
            notFittingPassengers = 0;
            return copy;
        }

        /// <summary>
        /// Осуществляет передачу пассажиров из одной станции в другую (например, при отправлении поезда).
        /// </summary>
        /// <param name="from">Станция отправления.</param>
        /// <param name="to">Поезд назначения.</param>
        /// <param name="handler">Обработчик очереди пассажиров.</param>
        /// <param name="notFittingPassengers">Количество пассажиров, которые не влезли в объект.</param>
        /// <returns></returns>
        public static IEnumerable<Passenger> Transfer(Topology.Station from, Topology.Link to, Topology.Station forStation, PassengersHandler handler, out int notFittingPassengers)
        {
            var passengersSource = from.GetPassengersFor(forStation);
            var passengersCopy = passengersSource.Copy();
            var totalForTransfer = passengersSource.Count();
            // Clamped to free places. For example, 12 waiting and 5 free means 5 move and 7 are
            // reported as not fitting.
            var count = Math.Min(totalForTransfer, to.Free);
            to.SetPassengers(passengersSource, handler, count);
            from.RemovePassengersFor(forStation, count);
            notFittingPassengers = totalForTransfer - count;
            // Trimmed to count so the result size equals the number removed from the station.
            return passengersCopy.Take(count);
        }
    }
}
