using OptimeTable.Core.Passengers;
using OptimeTable.Core.Topology;
using OptimeTable.Core.Timetable;
using System;
using System.Collections.Generic;

namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Создает сценарии на основе спроса пассажиров на данной сети и доступных расписаний пассажиропотоков.
    /// </summary>
    public interface IPassengerGenerator
    {
        /// <summary>
        /// Генерирует сценарии.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="changeState"></param>
        /// <returns></returns>
        IEnumerable<Scenario> GetScenarios(ITopologyProvider dataSource, Action<string> changeState);
    }
}
