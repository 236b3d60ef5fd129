using OptimeTable.Core.Library;
using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Timetable
{
    public class TimetableItem
    {
        /// <summary>
        /// A reference-type const can only be null. It marks the final entry's NextStation.
        /// </summary>
        public const Station NextStationForLastItem = null;

        /// <summary>
        /// Время прибытия в мсек (может быть не задано).
        /// </summary>
        public int? Arrival { get; private set; }

        /// <summary>
        /// Время отправления в мсек.
        /// </summary>
        public int? Departure { get; private set; }

        /// <summary>
        /// Станция отправления.
        /// </summary>
        public Station Station { get; private set; }

        /// <summary>
        /// Станция назначения.
        /// </summary>
        public Station NextStation { get; private set; }

        /// <summary>
        /// Ссылка на объект-ветвь отправившегося поезда.
        /// </summary>
        public Link Link { get; private set; }

        /// <summary>
        /// Values are stored as given, and the private setters keep the item fixed after
        /// construction.
        /// </summary>
        public TimetableItem(int? arrival, int? departure, Station station, Station nextStation, Link link)
        {
            Arrival = arrival;
            Departure = departure;
            Station = station;
            NextStation = nextStation;
            Link = link;
        }

        public override string ToString()
        {
            // Requires Departure to be set, because the cast throws when it is null.
            return Formatters.FromTime((int)Departure) + " " + Station;
        }
    }
}
