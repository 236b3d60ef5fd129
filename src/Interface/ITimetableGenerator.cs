/*
 * Declares a timetable generator that takes a network source, passenger scenarios and a progress
 * callback, and returns a function that builds timetables.
 */
using OptimeTable.Core.Passengers;
using OptimeTable.Core.Simulator;
using OptimeTable.Core.Topology;
using OptimeTable.Core.Timetable;
using System;
using System.Collections.Generic;

namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Генератор расписаний.
    /// </summary>
    public interface ITimetableGenerator
    {
        /// <summary>
        /// The returned function takes a simulation result and two string callbacks, and returns a
        /// Timetable each time it is called.
        /// </summary>
        Func<SimulatorResult, Action<string>, Action<string>, Timetable.Timetable> GetTimetable(ITopologyProvider dataSource, IEnumerable<Scenario> scenarios, Action<string> changeState);
    }
}
