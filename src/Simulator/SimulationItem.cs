using OptimeTable.Core.Topology;
using System.Collections.Generic;

namespace OptimeTable.Core.Simulator
{
    /// <summary>
    /// Родительский класс для написанных ниже элементов симуляции.
    /// </summary>
    public abstract class SimulationItem { }

    /// <summary>
    /// Данный класс передает информацию об отсутствии предложения по обслуживанию данного пассажира.
    /// </summary>
    public class PassengerNotServedItem : SimulationItem
    {
        /// <summary>
        /// Время ожидания непереброшенного пассажира.
        /// </summary>
        public int WaitingTime { get; set; }
    }

    /// <summary>
    /// Класс, реализующий представление результатов симуляции.
    /// </summary>
    public class SimulatorResult
    {
        /// <summary>
        /// Holds mixed entries of the SimulationItem kinds below. It is created here, so it is
        /// never null after construction.
        /// </summary>
        public List<SimulationItem> Log { get; private set; }

        /// <summary>
        /// Not set by the constructor, so it is null until assigned.
        /// </summary>
        public Timetable.Timetable Timetable { get; set; }

        public SimulatorResult()
        {
            Log = new List<SimulationItem>();
        }

        /// <summary>
        /// Error is null, so comparing with Error is a null check and returning it hands back null.
        /// </summary>
        public static readonly SimulatorResult Error = null;
    }

    /// <summary>
    /// Класс, представляющий информацию о пассажиропоезде и невместившихся в него пассажиров.
    /// </summary>
    public class LinkFullItem : SimulationItem
    {
        /// <summary>
        /// Количество невместившихся пассажиров.
        /// </summary>
        public int NotFittingPassengers { get; set; }

        /// <summary>
        /// Null by default; string.Format prints a null value as empty text.
        /// </summary>
        public Topology.Link Link { get; set; }

        public Topology.Station Station { get; set; }

        public override string ToString()
        {
            // The bracketed tag marks the entry kind in text output, for example "[LFI] Link A,
            // station B: 3 not fitting".
            return string.Format("[LFI] Link {0}, station {1}: {2} not fitting",
                Link, Station, NotFittingPassengers);
        }
    }

    /// <summary>
    /// Класс, представляющий информацию о свободных и занятых местах пассажиропоезда.
    /// </summary>
    public class LinkStepItem : SimulationItem
    {
        /// <summary>
        /// Текущий линк, о котором идет информация.
        /// </summary>
        public Topology.Link Link { get; set; }

        /// <summary>
        /// Станция, возле которой это имеет место всё
        /// </summary>
        public Topology.Station FromStation { get; set; }

        /// <summary>
        /// Количество свободных мест в данный момент.
        /// </summary>
        public int FreeSpaces { get; set; }

        /// <summary>
        /// Количество занятых мест в данный момент.
        /// </summary>
        public int EngagedSpaces { get; set; }

        public override string ToString()
        {
            // Free comes before engaged, so "2/8" means 2 free and 8 engaged.
            return string.Format("[LSI] Link {0}, station {1}: {2}/{3}",
                Link, FromStation, FreeSpaces, EngagedSpaces);
        }
    }

    /// <summary>
    /// Класс, представляющий информацию о времени в пути и времени ожидания пассажира.
    /// </summary>
    public class PassengerJourneyItem : SimulationItem
    {
        /// <summary>
        /// Время в пути пассажира до места назначения.
        /// </summary>
        public int JourneyTime { get; set; }

        /// <summary>
        /// Время ожидания посадки пассажира (только на станции отправления).
        /// </summary>
        public int WaitingTime { get; set; }

        public Topology.Station From { get; set; }
        public Topology.Station To { get; set; }

        public override string ToString()
        {
            // JourneyTime is printed before WaitingTime.
            return string.Format("[PJI] From {0} to {1}, journey {2}, waiting {3}",
                From, To, JourneyTime, WaitingTime);
        }
    }

    /// <summary>
    /// Класс, представляющий информацию о пассажире, ожидающем пассажиропоезда (пмсек).
    /// </summary>
    public class PassengerWaitingItem : SimulationItem
    {
        /// <summary>
        /// Линк, относительно которого наблюдается ожидание.
        /// </summary>
        public Topology.Link Link { get; set; }

        /// <summary>
        /// Станция, на которой происходит ожидание.
        /// </summary>
        public Topology.Station Station { get; set; }

        /// <summary>
        /// Станция, в которую пассажир хочет попасть через линк.
        /// </summary>
        public Topology.Station NextStation { get; set; }

        /// <summary>
        /// Ожидаемое время за этот такт цикла.
        /// </summary>
        public int WaitingTime { get; set; }

        public override string ToString()
        {
            // NextStation is not included in the text.
            return string.Format("[PWI] Link {0}, station {1}, waiting time {2}",
                Link, Station, WaitingTime);
        }
    }
}
