using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.SecurityCenterProxy;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    /// <summary>
    /// Live link of the patroller to Security Center: it forwards hits, reads and positions as
    /// they change, keeps the unit connected to the gateway and reports its state as a diagnostic.
    /// </summary>
    public interface ILiveAdapter : IDisposable, IDiagnosticProvider, IHitListener, IUnitStateListener, IVehicleListener
    {
        IPatrollerSecurityCenterClient SecurityCenterClient { get; }

        void ClearMessageQueue();

        void ConnectUnitToGateway(string networkAddress, Unit unit, IEnumerable<PlateReaderInfo> plateReaders);

        void DisconnectUnitFromGateway(Guid unitId);

        List<IUser> GetPatrollerUsers(Guid unitId);

        bool IsConnectedToGateway();
    }
}
