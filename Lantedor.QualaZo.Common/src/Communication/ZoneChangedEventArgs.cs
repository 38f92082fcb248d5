using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// The current overtime zone changed from OriginalZone to NewZone (either may be null).
    /// </summary>
    public sealed class ZoneChangedEventArgs : EventArgs
    {
        public ZoneChangedEventArgs(Zone originalZone, Zone newZone)
        {
            OriginalZone = originalZone;
            NewZone = newZone;
        }

        public Zone OriginalZone { get; private set; }

        public Zone NewZone { get; private set; }
    }
}
