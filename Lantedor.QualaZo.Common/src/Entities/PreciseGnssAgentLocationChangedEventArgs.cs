/*
 * Carries a new PreciseGnssAgentLocation to event handlers; the value is set once in the
 * constructor and is read-only.
 */
using System;

namespace Lantedor.QualaZo.Common.Entities
{
    public class PreciseGnssAgentLocationChangedEventArgs : EventArgs
    {
        public PreciseGnssAgentLocation PreciseGnssAgentLocation { get; }

        public PreciseGnssAgentLocationChangedEventArgs(PreciseGnssAgentLocation preciseGnssAgentLocation)
        {
            PreciseGnssAgentLocation = preciseGnssAgentLocation;
        }
    }
}
