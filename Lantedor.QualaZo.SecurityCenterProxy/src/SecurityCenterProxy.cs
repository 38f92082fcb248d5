using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    /// <summary>
    /// The patroller's WCF channel to the Gateway's LPM service, binary (or text) messages over
    /// http, moving to the next failover server when the channel is rebuilt after a failure.
    /// </summary>
    public sealed class SecurityCenterProxy : ISecurityCenterProxy
    {
        private const string NotInitializedMessage = "GatewayProxy is not initialized.";
        private const string ServicePath = "LpmService";

        /// <summary>Address of the Gateway.</summary>
        [Settings("Gateway.IPAddress", Comment = "Name or address of the Gateway.")]
        public static string SettingIPAddress = "localhost";

        /// <summary>Port of the Gateway's patroller service.</summary>
        [Settings("Gateway.WcfPort", Comment = "Port of the Gateway's patroller service.")]
        public static int SettingWcfPort = 8012;

        /// <summary>Order in which the events queued while disconnected are sent.</summary>
        [Settings("Gateway.UseFifo", Comment = "If true, the events queued while disconnected are sent oldest first; otherwise newest first.")]
        public static bool SettingUseFifo = false;

        private readonly object m_lock = new object();
        private readonly bool m_encryptChannel;
        private readonly OffloadType m_offloadType;
        private readonly FailoverServers m_failoverServers;
        private bool m_useBinaryEncoding = true;
        private LpmServiceClient m_client;
        private string m_currentServer;
        private bool m_disposed;

        /// <param name="encryptWcfChannel">True for a channel secured by transport (https).</param>
        /// <param name="offloadType">With LiveTransfer, offloads go through this channel, so large messages are allowed.</param>
        public SecurityCenterProxy(bool encryptWcfChannel, OffloadType offloadType)
        {
            m_encryptChannel = encryptWcfChannel;
            m_offloadType = offloadType;
            m_failoverServers = new FailoverServers(SettingIPAddress);
            m_currentServer = SettingIPAddress;
            InitializeProxy(false);
        }

        public event Action CommunicationFaulted;

        public bool IsFifo => SettingUseFifo;

        public string IPAddress => m_currentServer;

        public int WcfPort => SettingWcfPort;

        public EndpointAddress CurrentEndpoint => new EndpointAddress(BuildUri(m_currentServer));

        public string EndPointAddress => CurrentEndpoint.Uri.ToString();

        public void InitializeProxy(bool useNextServer)
        {
            lock (m_lock)
            {
                if (m_disposed)
                {
                    return;
                }

                CloseClient();

                if (useNextServer)
                {
                    m_currentServer = m_failoverServers.GetNextServer() ?? SettingIPAddress;
                }

                // What NetHttpBinding builds (binary or text messages over http/https), spelled
                // out so that it also runs where NetHttpBinding is missing (Mono).
                var encoding = m_useBinaryEncoding
                    ? (MessageEncodingBindingElement)new BinaryMessageEncodingBindingElement()
                    : new TextMessageEncodingBindingElement();
                var transport = m_encryptChannel ? new HttpsTransportBindingElement() : new HttpTransportBindingElement();
                if (m_offloadType == OffloadType.LiveTransfer)
                {
                    transport.MaxReceivedMessageSize = int.MaxValue;
                    transport.MaxBufferSize = int.MaxValue;
                }

                m_client = new LpmServiceClient(new CustomBinding(encoding, transport), CurrentEndpoint);
                m_client.InnerChannel.Faulted += OnChannelFaulted;
            }
        }

        public void ToggleMessageEncoding()
        {
            m_useBinaryEncoding = !m_useBinaryEncoding;
        }

        public void DropConnection()
        {
            lock (m_lock)
            {
                CloseClient();
            }
        }

        public void SetFailoverServers(IEnumerable<string> servers)
        {
            m_failoverServers.SetFailoverServers(servers);
        }

        public ConnectionResult PatrollerConnect(PatrollerInfo patrollerInfo) => Client.PatrollerConnect(patrollerInfo);

        public void PatrollerDisconnect(Guid unitId) => Client.PatrollerDisconnect(unitId);

        public FailureReason ProcessPatrollerRead(PatrollerInfo patrollerInfo, PatrollerReadData readData, out bool successful) =>
            Client.ProcessPatrollerRead(patrollerInfo, readData, out successful);

        public FailureReason ProcessHit(PatrollerInfo patrollerInfo, HitData hitData, out bool successful) =>
            Client.ProcessHit(patrollerInfo, hitData, out successful);

        public FailureReason ProcessPatrollerPosition(PatrollerInfo patrollerInfo, PositionData positionData, out bool successful) =>
            Client.ProcessPatrollerPosition(patrollerInfo, positionData, out successful);

        public FailureReason KeepAlivePatroller(Guid unitId, out bool successful) => Client.KeepAlivePatroller(unitId, out successful);

        public byte[] GetData(DataType dataType, bool expeditiveOnly, bool firstGetSinceLogon, string hotlistHash, Guid hotlistId, Guid senderId, TextParser textParser) =>
            Client.GetData(dataType, expeditiveOnly, firstGetSinceLogon, hotlistHash, hotlistId, senderId, textParser);

        public DateTime GetDateTimeUtc() => Client.GetDateTimeUtc();

        public UserInfo[] GetPatrollerUsers(Guid unitId) => Client.GetPatrollerUsers(unitId);

        public byte[] GetSpecificPacket(Guid id, bool isHotlistFile, bool isXmlFile, int packetNb) =>
            Client.GetSpecificPacket(id, isHotlistFile, isXmlFile, packetNb);

        public byte[] GetSpecificDeltaPacket(string fileHash, Guid id, bool isHotlistFile, int packetNb, int totalPacketNb) =>
            Client.GetSpecificDeltaPacket(fileHash, id, isHotlistFile, packetNb, totalPacketNb);

        public bool SendOffloadData(byte[] offloadData) => Client.SendOffloadData(offloadData);

        public bool ChangePatrollerUserPassword(string oldPassword, string newPassword, Guid userId, out DateTime passwordExpirationDate) =>
            Client.ChangePatrollerUserPassword(oldPassword, newPassword, userId, out passwordExpirationDate);

        public void Dispose()
        {
            lock (m_lock)
            {
                m_disposed = true;
                CloseClient();
            }
        }

        private LpmServiceClient Client => m_client ?? throw new InvalidOperationException(NotInitializedMessage);

        private Uri BuildUri(string server)
        {
            return new Uri(string.Format("{0}://{1}:{2}/{3}", m_encryptChannel ? "https" : "http", server, SettingWcfPort, ServicePath));
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            CommunicationFaulted?.Invoke();
        }

        private void CloseClient()
        {
            var client = m_client;
            m_client = null;
            if (client == null)
            {
                return;
            }

            client.InnerChannel.Faulted -= OnChannelFaulted;
            try
            {
                if (client.State == CommunicationState.Faulted)
                {
                    client.Abort();
                }
                else
                {
                    client.Close();
                }
            }
            catch (Exception)
            {
                client.Abort();
            }
        }
    }
}
