using OptimeTable.Core.Topology;
using System.Collections.Generic;

namespace OptimeTable.Core.Timetable
{
    /// <summary>
    /// Both lists start empty rather than null, and the public setters allow replacing them
    /// wholesale.
    /// </summary>
    public class Timetable
    {
        /// <summary>
        /// Список методов движения.
        /// </summary>
        public List<Link> Links { get; set; }

        /// <summary>
        /// Список записей расписания для каждой станции.
        /// </summary>
        public List<TimetableItem> Items { get; set; }

        public Timetable()
        {
            Links = new List<Link>();
            Items = new List<TimetableItem>();
        }
    }
}
