/*
 * Raised by cluster searches when no route joins the requested clusters or stations.
 */
using System;

namespace OptimeTable.Core.Library.Graph
{
    public class PathNotFoundException : Exception
    {
        public override string Message
        {
            get
            {
                return "Path was not found";
            }
        }
    }
}
