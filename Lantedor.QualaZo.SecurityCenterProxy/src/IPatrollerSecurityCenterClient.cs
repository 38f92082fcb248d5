using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    /// <summary>
    /// The patroller's live link to the Gateway: connection, live events and downloads; it is
    /// also the provider the plate lists and settings are downloaded from.
    /// </summary>
    public interface IPatrollerSecurityCenterClient : IPlateListDataProvider, IDisposable
    {
        event EventHandler Error;

        PrivacyDataSettings SettingPrivacyData { get; set; }

        void PatrollerConnect(string networkAddress, Unit unit, IEnumerable<PlateReaderInfo> plateReadersInfo);

        void PatrollerDisconnect(Guid unitId);

        void KeepPatrollerAlive(Guid unitId);

        void SendHit(Hit hit);

        void SendVehicle(Vehicle vehicle);

        void SendUnitState(UnitState unitState);

        bool SendOffloadData(byte[] offloadData);

        List<IUser> GetPatrollerUsers(Guid unitId);

        /// <summary>Changes the password of a patroller user on the server.</summary>
        ChangePatrollerUserPasswordResponse ChangePatrollerUserPassword(Guid userId, string oldPassword, string newPassword);

        DateTime? GetDateTimeUTC();

        int GetSleepTime();

        void ClearMessageQueue();

        void SetFailoverServers(IEnumerable<string> servers);
    }
}
