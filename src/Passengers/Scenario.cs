/*
 * Pairs a scenario name with its list of passenger requirements; both are set only through the
 * constructor, and ToString returns just the name.
 */
using OptimeTable.Core.Topology;
using System.Collections.Generic;

namespace OptimeTable.Core.Passengers
{
    public class Scenario
    {
        public string Name { get; private set; }

        public List<PassengerRequirement> Requirements { get; private set; }

        public Scenario(string name, List<PassengerRequirement> requirements)
        {
            Name = name;
            // The list reference is stored as is, so later changes the caller makes to it show
            // through here.
            Requirements = requirements;
        }

        /// <summary>
        /// Строковое представление сценария.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
