/*
 * Named line with a route in each direction; its length is the larger of the two routes' summed
 * edge ratings.
 */
using System;

namespace OptimeTable.Core.Topology
{
    public class Line
    {
        public string Name { get; set; }
        public LineRoute Route { get;  private set; }
        public LineRoute ReverseRoute { get; private set; }
        private int _lineLength;

        public Line(string name, LineRoute route, LineRoute reverseRoute)
        {
            Name = name;
            Route = route;
            ReverseRoute = reverseRoute;

            // Computed once; for example, routes of 40 and 42 give 42.
            _lineLength = Math.Max(Route.GetLength(), ReverseRoute.GetLength());
        }

        public int GetLineLength()
        {
            return _lineLength;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
