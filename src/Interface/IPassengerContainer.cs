using OptimeTable.Core.Passengers;
using OptimeTable.Core.Topology;
using System.Collections.Generic;

namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Интерфейс, позволяющий управлять пассажирами вершины маршрута.
    /// </summary>
    public interface IPassengerContainer
    {
        /// <summary>
        /// Возвращает перечень пассажиров, нуждающихся в проезде данного подмаршрута.
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        IEnumerable<Passenger> GetPassengersFor(Station station);

        /// <summary>
        /// Сбрасывает в начальное состояние список пассажиров (доступных для передачи дальше).
        /// </summary>
        void Reset();

        /// <summary>
        /// Удаляет указанное количество пассажиров из списка-аккумулятора.
        /// </summary>
        /// <param name="station"></param>
        /// <param name="count"></param>
        void RemovePassengersFor(Station station, int count);

        /// <summary>
        /// Сохраняет список пассажиров в пункт назначения.
        /// </summary>
        /// <param name="passengers"></param>
        /// <param name="handler"></param>
        void SetPassengers(IEnumerable<Passenger> passengers, PassengersHandler handler);

        /// <summary>
        /// Сохраняет пассажира в пункт назначения.
        /// </summary>
        /// <param name="passenger"></param>
        /// <param name="handler"></param>
        void SetPassenger(Passenger passenger, PassengersHandler handler);

    }
}
