using OptimeTable.Core.Passengers;
using OptimeTable.Core.Topology;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OptimeTable.Core.Passengers
{
    /// <summary>
    /// Объект, инкапсулирующий маршрут пассажира.
    /// </summary>
    public class PassengerJourney
    {
        /// <summary>
        /// _ptr indexes the next item to reach. It starts at 0, and MoveOn does not bound it.
        /// </summary>
        IList<ItineraryItem> _itinerary;
        int _ptr = 0;

        public PassengerJourney(IList<ItineraryItem> itinerary)
        {
            _itinerary = itinerary;
        }

        /// <summary>
        /// Текущий вершина маршрута, соответствующая ближайшей вершине, которую пассажир должен достичь.
        /// </summary>
        public ItineraryItem CurrentItem
        {
            get
            {
                // Past the end this returns null instead of throwing.
                if (_ptr < _itinerary.Count)
                {
                    return _itinerary[_ptr];
                }
                else return null;
            }
        }

        /// <summary>
        /// Возвращает элемент начала маршрута, если мы только в начале и null в остальных случаях.
        /// </summary>
        /// <returns></returns>
        public ItineraryStartItem GetStart()
        {
            if (_ptr == 0)
            {
                // Throws on an empty itinerary. It returns null if the first item is not an
                // ItineraryStartItem.
                return _itinerary[0] as ItineraryStartItem;
            }
            else return null;
        }

        /// <summary>
        /// Переходит к следующей вершине маршрута.
        /// </summary>
        public void MoveOn()
        {
            _ptr++;
        }

        /// <summary>
        /// Указывает, достигнут ли конец этого маршрута.
        /// </summary>
        /// <returns></returns>
        public bool Finished()
        {
            // True only when the pointer sits exactly at Count. An empty itinerary is finished
            // from the start.
            return _ptr == _itinerary.Count;
        }

        /// <summary>
        /// Сбрасывает указатель на текущую вершину.
        /// </summary>
        public void Reset()
        {
            _ptr = 0;
        }

        /// <summary>
        /// Строковое представление маршрута.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Lists only the stations still ahead, and the text always ends with ", ".
            for (var i = _ptr; i < _itinerary.Count; i++)
            {
                sb.Append(_itinerary[i].Station.Name).Append(',').Append(' ');
            }
            return sb.ToString();
        }
    }
}
