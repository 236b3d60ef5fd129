/*
 * Edge subtype with no added members, marked as virtual by its type alone.
 */
using System;
using System.Linq;
using OptimeTable.Core.Interface;
using OptimeTable.Core.Passengers;

namespace OptimeTable.Core.Topology
{
    public class VirtualEdge : Edge
    {
        public VirtualEdge(Station from, Station to, int rating) : base(from, to, rating)
        {
        }
    }
}
