using System.Collections.Generic;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    /// <summary>
    /// Used to sort two Reads using their send date.
    /// </summary>
    internal sealed class PatrollerReadDataComparer : IComparer<PatrollerReadData>
    {
        public int Compare(PatrollerReadData x, PatrollerReadData y)
        {
            // The cast to ReadData chooses which TimestampUtc is compared.
            return ((ReadData)x).TimestampUtc.CompareTo(((ReadData)y).TimestampUtc);
        }
    }
}
