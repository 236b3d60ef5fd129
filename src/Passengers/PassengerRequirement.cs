using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Passengers
{
    /// <summary>
    /// Класс, инкапсулирующий пожелания пассажира.
    /// </summary>
    public class PassengerRequirement
    {
        /// <summary>
        /// Начальная станция.
        /// </summary>
        public Station From { get; set; }

        /// <summary>
        /// Конечная/транзитная станция станция.
        /// </summary>
        public Station To { get; set; }

        /// <summary>
        /// В миллисекундах измеряемое время, в которое пассажиру нужно прибыть.
        /// </summary>
        public int Arrival { get; set; }
    }
}
