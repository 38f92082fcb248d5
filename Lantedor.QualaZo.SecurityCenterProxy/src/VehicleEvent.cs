using Lantedor.QualaZo.Common.Threading;
using System;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    /// <summary>
    /// A persisted read to send again, known by its id.
    /// </summary>
    public class VehicleEvent : IAsyncObj
    {
        #region Properties

        public AsyncType AsyncID => AsyncType.AsyncVehicleEvent;

        public Guid VehicleId;

        public string Identifier => VehicleId.ToString();

        #endregion
    }
}
