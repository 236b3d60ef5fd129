/*
 * A three-state machine that only moves forward: Iterating, then ReturningTheLast, then Quitting.
 * Each transition method checks the current state and throws NotImplementedException when called
 * out of that order.
 */
using OptimeTable.Core.Library;
using OptimeTable.Core.Topology;
using System;

public enum TimetableStates
{
    Iterating,
    ReturningTheLast,
    Quitting
}

namespace OptimeTable.Core.Timetable
{
    public class TimetableAutomaton
    {
        /// <summary>
        /// Starts in Iterating, and no method moves the state back, so starting over needs a new
        /// instance.
        /// </summary>
        TimetableStates _state = TimetableStates.Iterating;

        /// <summary>
        /// Текущее состояние конечного автомата расписания.
        /// </summary>
        public TimetableStates GetState()
        {
            return _state;
        }

        /// <summary>
        /// Переход в состояние возвращения последнего поезда.
        /// </summary>
        public void GiveLast()
        {
            // A second GiveLast call throws, because it finds ReturningTheLast; Quit straight from
            // Iterating also throws.
            if (_state == TimetableStates.Iterating)
            {
                _state = TimetableStates.ReturningTheLast;
            }
            else throw new NotImplementedException();
        }

        /// <summary>
        /// Переход в конечное состояние.
        /// </summary>
        public void Quit()
        {
            if (_state == TimetableStates.ReturningTheLast)
            {
                _state = TimetableStates.Quitting;
            }
            else throw new NotImplementedException();
        }
    }
}
