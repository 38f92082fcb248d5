using System.Collections.Generic;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    /// <summary>
    /// Used to sort two Positions using their send date.
    /// </summary>
    internal sealed class PositionDataComparer : IComparer<PositionData>
    {
        public int Compare(PositionData x, PositionData y)
        {
            // Orders positions by UTC timestamp, ascending.
            return x.TimestampUtc.CompareTo(y.TimestampUtc);
        }
    }
}
