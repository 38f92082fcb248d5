using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    /// <summary>
    /// The channel of a patroller to the Gateway (LPM service): connection control and the
    /// service operations the patroller client calls.
    /// </summary>
    public interface ISecurityCenterProxy : IDisposable
    {
        /// <summary>True when queued events are sent oldest first.</summary>
        bool IsFifo { get; }

        /// <summary>Raised when the WCF channel faults.</summary>
        event Action CommunicationFaulted;

        string EndPointAddress { get; }

        string IPAddress { get; }

        EndpointAddress CurrentEndpoint { get; }

        int WcfPort { get; }

        /// <summary>Builds a new channel; with useNextServer, to the next failover server.</summary>
        void InitializeProxy(bool useNextServer);

        /// <summary>Switches the channel between binary and text message encoding.</summary>
        void ToggleMessageEncoding();

        /// <summary>Closes the channel.</summary>
        void DropConnection();

        void SetFailoverServers(IEnumerable<string> servers);

        ConnectionResult PatrollerConnect(PatrollerInfo patrollerInfo);

        void PatrollerDisconnect(Guid unitId);

        FailureReason ProcessPatrollerRead(PatrollerInfo patrollerInfo, PatrollerReadData readData, out bool successful);

        FailureReason ProcessHit(PatrollerInfo patrollerInfo, HitData hitData, out bool successful);

        FailureReason ProcessPatrollerPosition(PatrollerInfo patrollerInfo, PositionData positionData, out bool successful);

        FailureReason KeepAlivePatroller(Guid unitId, out bool successful);

        byte[] GetData(DataType dataType, bool expeditiveOnly, bool firstGetSinceLogon, string hotlistHash, Guid hotlistId, Guid senderId, Common.Services.GeneratedProxy.TextParser textParser);

        DateTime GetDateTimeUtc();

        UserInfo[] GetPatrollerUsers(Guid unitId);

        byte[] GetSpecificPacket(Guid id, bool isHotlistFile, bool isXmlFile, int packetNb);

        byte[] GetSpecificDeltaPacket(string fileHash, Guid id, bool isHotlistFile, int packetNb, int totalPacketNb);

        bool SendOffloadData(byte[] offloadData);

        bool ChangePatrollerUserPassword(string oldPassword, string newPassword, Guid userId, out DateTime passwordExpirationDate);
    }
}
