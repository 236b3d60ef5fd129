/*
 * Keeps one departure entry per train run and expands it into per-station timetable entries.
 * Departures is filled first; Complete then rebuilds the inherited Items list by walking each
 * link's route and adding edge ratings as travel time.
 */
using OptimeTable.Core.Library;
using System.Collections.Generic;
using System.Linq;

namespace OptimeTable.Core.Timetable
{
    public class DepartureTimetable : Timetable
    {
        public List<TimetableItem> Departures { get; set; }

        public DepartureTimetable() : base()
        {
            Departures = new List<TimetableItem>();
        }

        /// <summary>
        /// Заполняет отсутствующие записи (то есть те, которые есть для каждой станции), вычисляя их на основе данных links.
        /// </summary>
        public void Complete()
        {
            Items.Clear();
            foreach (var item in Departures)
            {
                var seq = item.Link.Route.Sequence;
                // The cast throws if Departure is null, so every entry in Departures needs a
                // departure time.
                int time = (int)item.Departure;
                for (var i = 0; i < seq.Count - 1; i++)
                {
                    var station = seq[i];
                    var next = seq[i + 1];

                    Items.Add(new TimetableItem(time, time, station, next, item.Link));
                    // Arrival equals departure, so there is no dwell time: departure 100 with
                    // ratings 30 and 20 gives entries at 100, 130 and 150.
                    time += station.GetEdgeFor(next).Rating;
                }
                Items.Add(new TimetableItem(time, time, seq.Last(), TimetableItem.NextStationForLastItem, item.Link));
            }
        }
    }
}
