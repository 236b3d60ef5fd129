/*
 * Named collection of graphs, stored as given and printed by its name.
 */
using System.Collections.Generic;
using OptimeTable.Core.Interface;

namespace OptimeTable.Core.Topology
{
    public class Network
    {
        public List<Graph> Nets { get; private set; }
        public string Name { get; private set; }

        public Network(List<Graph> nets, string name)
        {
            Name = name;
            Nets = nets;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
