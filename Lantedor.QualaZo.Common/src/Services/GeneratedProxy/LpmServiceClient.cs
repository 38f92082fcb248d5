namespace Lantedor.QualaZo.Common.Services.GeneratedProxy
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Wraps the generated 5.2 proxy to adapt it to the 6.x format,
    /// dropping any 6.x-only information in the process.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class LpmServiceClient : System.ServiceModel.ClientBase<LpmService>, LpmService
    {
        private readonly GeneratedProxy52.LpmServiceClient m_client52;

        /// <summary>
        /// Initializes a new instance of the <see cref="LpmServiceClient"/> class.
        /// </summary>
        public LpmServiceClient()
        {
            m_client52 = new GeneratedProxy52.LpmServiceClient();
            CloseClient52WithThis();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LpmServiceClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name.</param>
        public LpmServiceClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
            m_client52 = new GeneratedProxy52.LpmServiceClient(endpointConfigurationName);
            CloseClient52WithThis();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LpmServiceClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name.</param>
        public LpmServiceClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
            m_client52 = new GeneratedProxy52.LpmServiceClient(endpointConfigurationName, remoteAddress);
            CloseClient52WithThis();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LpmServiceClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName">The endpoint configuration name.</param>
        public LpmServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
            m_client52 = new GeneratedProxy52.LpmServiceClient(endpointConfigurationName, remoteAddress);
            CloseClient52WithThis();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LpmServiceClient"/> class.
        /// </summary>
        /// <param name="binding">The binding.</param>
        public LpmServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        {
            m_client52 = new GeneratedProxy52.LpmServiceClient(binding, remoteAddress);
            CloseClient52WithThis();
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public void Open()
        {
            // Copy endpoint behaviors (such as custom InspectorBehavior)
            if (Endpoint.Behaviors.Count > m_client52.Endpoint.Behaviors.Count)
            {
                for (var i = m_client52.Endpoint.Behaviors.Count; i < Endpoint.Behaviors.Count; i++)
                {
                    m_client52.Endpoint.Behaviors.Add(Endpoint.Behaviors[i]);
                }
            }

            base.Open();
        }

        /// <summary>
        /// Closes the 5.2 client, which does all the calls, when this client is closed or aborted.
        /// </summary>
        private void CloseClient52WithThis()
        {
            InnerChannel.Closed += (sender, args) =>
            {
                if (m_client52.State == System.ServiceModel.CommunicationState.Faulted) m_client52.Abort(); else m_client52.Close();
            };
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ProcessPatrollerPositionResponse ProcessPatrollerPosition(ProcessPatrollerPositionRequest request)
        {
            bool successful;
            var client52Response = m_client52.ProcessPatrollerPosition(
                PatrollerInfo: ConvertTo52(request.PatrollerInfo),
                PositionData: request.PositionData == null ? null : new GeneratedProxy52.PositionData()
                {
                    ExtensionData = request.PositionData.ExtensionData,
                    Heading = request.PositionData.Heading,
                    PositionId = request.PositionData.PositionId,
                    Speed = request.PositionData.Speed,
                    TimestampUtc = request.PositionData.TimestampUtc,
                    X = request.PositionData.X,
                    Y = request.PositionData.Y
                },
                out successful);
            var response = new ProcessPatrollerPositionResponse
            {
                Successful = successful,
                FailureReason = (FailureReason)client52Response
            };
            return response;
        }

        /// <inheritdoc />
        public FailureReason ProcessPatrollerPosition(PatrollerInfo patrollerInfo, PositionData positionData, out bool successful)
        {
            var request = new ProcessPatrollerPositionRequest
            {
                PatrollerInfo = patrollerInfo,
                PositionData = positionData
            };
            var response = ProcessPatrollerPosition(request);
            successful = response.Successful;
            return response.FailureReason;
        }

        #region HitProcessing

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ProcessHitResponse ProcessHit(ProcessHitRequest request)
        {
            bool successful;
            var client52Response = m_client52.ProcessHit(
                PatrollerInfo: ConvertTo52(request.PatrollerInfo),
                HitData: request.HitData == null ? null : new GeneratedProxy52.HitData()
                {
                    AttributesXml = request.HitData.AttributesXml,
                    DisplayPlateNumber = request.HitData.DisplayPlateNumber,
                    ExtensionData = request.HitData.ExtensionData,
                    HasValidWatermark = request.HitData.HasValidWatermark,
                    HitId = request.HitData.HitId,
                    HitType = (GeneratedProxy52.HitType)request.HitData.HitType,
                    HitUserAction = (GeneratedProxy52.HitUserAction)request.HitData.HitUserAction,
                    Read1 = ConvertTo52(request.HitData.Read1),
                    Read2 = ConvertTo52(request.HitData.Read2),
                    RejectReason = request.HitData.RejectReason,
                    RuleId = request.HitData.RuleId,
                    TimestampUtc = request.HitData.TimestampUtc
                },
                out successful);
            var response = new ProcessHitResponse
            {
                Successful = successful,
                FailureReason = (FailureReason)client52Response
            };
            return response;
        }

        /// <inheritdoc />
        public FailureReason ProcessHit(PatrollerInfo patrollerInfo, HitData hitData, out bool successful)
        {
            var request = new ProcessHitRequest()
            {
                PatrollerInfo = patrollerInfo,
                HitData = hitData
            };
            var response = ProcessHit(request);
            successful = response.Successful;
            return response.FailureReason;
        }
        #endregion HitProcessing

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ProcessPatrollerReadResponse ProcessPatrollerRead(ProcessPatrollerReadRequest request)
        {
            bool successful;
            var client52Response = m_client52.ProcessPatrollerRead(
              PatrollerInfo: ConvertTo52(request.PatrollerInfo),
              ReadData: ConvertTo52(request.ReadData),
              Successful: out successful);
            var response = new ProcessPatrollerReadResponse
            {
                Successful = successful,
                FailureReason = (FailureReason)client52Response
            };
            return response;
        }

        /// <inheritdoc />
        public FailureReason ProcessPatrollerRead(PatrollerInfo patrollerInfo, PatrollerReadData readData, out bool successful)
        {
            var request = new ProcessPatrollerReadRequest
            {
                PatrollerInfo = patrollerInfo,
                ReadData = readData
            };
            var response = ProcessPatrollerRead(request);
            successful = response.Successful;
            return response.FailureReason;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ProcessLprUnitReadResponse ProcessLprUnitRead(ProcessLprUnitReadRequest request)
        {
            bool successful;
            var client52Response = m_client52.ProcessLprUnitRead(
                ReadData: request.ReadData == null ? null : new GeneratedProxy52.LprUnitReadData()
                {
                    AnalyticsInfos = request.ReadData.AnalyticsInfos,
                    ContextImage = request.ReadData.ContextImage,
                    ExtensionData = request.ReadData.ExtensionData,
                    HasValidWatermark = request.ReadData.HasValidWatermark,
                    TimestampUtc = request.ReadData.TimestampUtc,
                    LprDeviceName = request.ReadData.LprDeviceName,
                    LprImage = request.ReadData.LprImage,
                    LprUnitSerialNumber = request.ReadData.LprUnitSerialNumber,
                    PlateNumber = request.ReadData.PlateNumber,
                    ReadId = request.ReadData.ReadId,
                    SnappedX = request.ReadData.SnappedX,
                    SnappedY = request.ReadData.SnappedY,
                    State = request.ReadData.State,
                    X = request.ReadData.X,
                    Y = request.ReadData.Y
                },
                out successful);
            var response = new ProcessLprUnitReadResponse
            {
                Successful = successful,
                FailureReason = (FailureReason)client52Response
            };
            return response;
        }

        /// <inheritdoc />
        public FailureReason ProcessLprUnitRead(LprUnitReadData readData, out bool successful)
        {
            var request = new ProcessLprUnitReadRequest
            {
                ReadData = readData
            };
            var response = ProcessLprUnitRead(request);
            successful = response.Successful;
            return response.FailureReason;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public PatrollerConnectResponse PatrollerConnect(PatrollerConnectRequest request)
        {
            var response = PatrollerConnect(request.PatrollerInfo);
            var response6x = new PatrollerConnectResponse
            {
                ConnectionResult = response
            };
            return response6x;
        }

        /// <inheritdoc />
        public ConnectionResult PatrollerConnect(PatrollerInfo patrollerInfo)
        {
            var response = m_client52.PatrollerConnect(
                new GeneratedProxy52.PatrollerInfo()
                {
                    ExtensionData = patrollerInfo.ExtensionData,
                    IPAddress = patrollerInfo.IPAddress,
                    LastPatrollerNameUpdated = patrollerInfo.LastPatrollerNameUpdated,
                    LprUnits = ConvertTo52(patrollerInfo.LprUnits),
                    MachineName = patrollerInfo.MachineName,
                    PatrollerId = patrollerInfo.PatrollerId,
                    PatrollerName = patrollerInfo.PatrollerName,
                    PatrollerType = (GeneratedProxy52.PatrollerSubtype)patrollerInfo.PatrollerType,
                    PrivacySettings = ConvertTo52(patrollerInfo.PrivacySettings),
                    SoftwareVersion = patrollerInfo.SoftwareVersion,
                    TimeZoneId = patrollerInfo.TimeZoneId
                }
                );
            var client6xResponse = new ConnectionResult
            {
                Error = response.Error == null ? null : new SystemError
                {
                    ErrorType = (ErrorType?)response.Error?.ErrorType ?? 0,
                    Exception = null,
                    ExceptionMessage = response.Error?.ExceptionMessage,
                    ExtensionData = response.Error?.ExtensionData,
                    Guid = response.Error?.Guid ?? Guid.Empty,
                    GuidParam = response.Error?.GuidParam ?? Guid.Empty,
                    ResourceArguments = response.Error?.ResourceArguments,
                    ResourceId = response.Error?.ResourceId ?? 0
                },
                ExtensionData = response.ExtensionData,
                IsSuccessful = response.IsSuccessful
            };
            return client6xResponse;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public PatrollerDisconnectResponse PatrollerDisconnect(PatrollerDisconnectRequest request)
        {
            m_client52.PatrollerDisconnect(request.UnitId);
            var response = new PatrollerDisconnectResponse();
            return response;
        }

        /// <inheritdoc />
        public void PatrollerDisconnect(Guid unitId)
        {
            var request = new PatrollerDisconnectRequest
            {
                UnitId = unitId
            };
            ((LpmService)this).PatrollerDisconnect(request);
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public SendOffloadDataResponse SendOffloadData(SendOffloadDataRequest request)
        {
            var successful = m_client52.SendOffloadData(request.OffloadData);
            var response = new SendOffloadDataResponse()
            {
                Successful = successful
            };
            return response;
        }

        /// <inheritdoc />
        public bool SendOffloadData(byte[] offloadData)
        {
            var request = new SendOffloadDataRequest
            {
                OffloadData = offloadData
            };
            var response = SendOffloadData(request);
            return response.Successful;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public KeepAliveResponse KeepAlive(KeepAliveRequest request)
        {
            m_client52.KeepAlive();
            var response = new KeepAliveResponse();
            return response;
        }

        /// <inheritdoc />
        public void KeepAlive()
        {
            var request = new KeepAliveRequest();
            KeepAlive(request);
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public LprUnitConnectResponse LprUnitConnect(LprUnitConnectRequest request)
        {
            var client52Response = m_client52.LprUnitConnect(
                PlateReaderInfo: request.PlateReaderInfo == null ? null : new GeneratedProxy52.LprUnitInfo()
                {
                    Capabilities = (GeneratedProxy52.LprUnitCapabilities)request.PlateReaderInfo.Capabilities,
                    Connected = request.PlateReaderInfo.Connected,
                    ContextCameraNames = request.PlateReaderInfo.ContextCameraNames,
                    ExtensionData = request.PlateReaderInfo.ExtensionData,
                    IPAddress = request.PlateReaderInfo.IPAddress,
                    FirmwareVersion = request.PlateReaderInfo.FirmwareVersion,
                    FriendlyName = request.PlateReaderInfo.FriendlyName,
                    LprCameraNames = request.PlateReaderInfo.LprCameraNames,
                    MachineName = request.PlateReaderInfo.MachineName,
                    PlateReaderInstanceId = request.PlateReaderInfo.PlateReaderInstanceId,
                    PlateReaderTimeZone = request.PlateReaderInfo.PlateReaderTimeZone,
                    SerialNumber = request.PlateReaderInfo.SerialNumber,
                    SoftwareVersion = request.PlateReaderInfo.SoftwareVersion,
                    WcfServicePort = request.PlateReaderInfo.WcfServicePort
                });
            var response = new LprUnitConnectResponse()
            {
                ConnectionResult = new ConnectionResult()
                {
                    IsSuccessful = client52Response.IsSuccessful,
                    Error = client52Response.Error == null ? null : new SystemError()
                    {
                        ErrorType = (ErrorType)client52Response.Error.ErrorType,
                        Exception = new Exception(client52Response.Error.ExceptionMessage),
                        ExceptionMessage = client52Response.Error.ExceptionMessage,
                        ExtensionData = client52Response.Error.ExtensionData,
                        Guid = client52Response.Error.Guid,
                        GuidParam = client52Response.Error.GuidParam,
                        ResourceArguments = client52Response.Error.ResourceArguments,
                        ResourceId = client52Response.Error.ResourceId
                    },
                    ExtensionData = client52Response.ExtensionData
                }
            };
            return response;
        }

        /// <inheritdoc />
        public ConnectionResult LprUnitConnect(LprUnitInfo plateReaderInfo)
        {
            var request = new LprUnitConnectRequest
            {
                PlateReaderInfo = plateReaderInfo
            };
            var response = LprUnitConnect(request);
            return response.ConnectionResult;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public LprUnitDisconnectResponse LprUnitDisconnect(LprUnitDisconnectRequest request)
        {
            m_client52.LprUnitDisconnect(request.LprUnitSerialNumber);
            var response = new LprUnitDisconnectResponse();
            return response;
        }

        /// <inheritdoc />
        public void LprUnitDisconnect(string lprUnitSerialNumber)
        {
            var request = new LprUnitDisconnectRequest
            {
                LprUnitSerialNumber = lprUnitSerialNumber
            };
            LprUnitDisconnect(request);
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public GetPatrollerUsersResponse GetPatrollerUsers(GetPatrollerUsersRequest request)
        {
            var patrollerUsers = m_client52.GetPatrollerUsers(request.UnitId);
            var users = new System.Collections.Generic.List<UserInfo>();
            foreach (var patrollerUser in patrollerUsers)
            {
                var user = new UserInfo()
                {
                    ExtensionData = patrollerUser.ExtensionData,
                    FirstName = patrollerUser.FirstName,
                    Id = patrollerUser.Id,
                    IsActif = patrollerUser.IsActif,
                    LastName = patrollerUser.LastName,
                    LoginName = patrollerUser.LoginName,
                    NeedChangePassword = patrollerUser.NeedChangePassword,
                    Password = patrollerUser.Password,
                    PasswordExpirationDate = patrollerUser.PasswordExpirationDate
                };
                users.Add(user);
            }
            var response = new GetPatrollerUsersResponse()
            {
                PatrollerUsers = users.ToArray()
            };
            return response;
        }

        /// <inheritdoc />
        public UserInfo[] GetPatrollerUsers(Guid unitId)
        {
            var request = new GetPatrollerUsersRequest()
            {
                UnitId = unitId
            };
            var response = GetPatrollerUsers(request);
            return response.PatrollerUsers;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public GetDataResponse GetData(GetDataRequest request)
        {
            var client52TextParser = ConvertTo52(request.TextParser);
            var data = m_client52.GetData(
                DataType: (GeneratedProxy52.DataType)request.DataType,
                ExpeditiveOnly: request.ExpeditiveOnly,
                FirstGetSinceLogon: request.FirstGetSinceLogon,
                HotlistHash: request.HotlistHash,
                HotlistId: request.HotlistId,
                SenderId: request.SenderId,
                TextParser: client52TextParser);
            var response = new GetDataResponse()
            {
                Data = data
            };
            return response;
        }

        /// <inheritdoc />
        public byte[] GetData(DataType dataType, bool expeditiveOnly, bool firstGetSinceLogon, string hotlistHash, Guid hotlistId, Guid senderId, TextParser textParser)
        {
            var request = new GetDataRequest
            {
                DataType = dataType,
                ExpeditiveOnly = expeditiveOnly,
                FirstGetSinceLogon = firstGetSinceLogon,
                HotlistHash = hotlistHash,
                HotlistId = hotlistId,
                SenderId = senderId,
                TextParser = textParser
            };
            var response = GetData(request);
            return response.Data;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public GetDeltaResponse GetDelta(GetDeltaRequest request)
        {
            var client52TextParser = ConvertTo52(request.TextParser);
            var data = m_client52.GetDelta(
                FileHash: request.FileHash,
                Id: request.Id,
                TextParser: client52TextParser);
            var response = new GetDeltaResponse()
            {
                Data = data
            };
            return response;
        }

        /// <inheritdoc />
        public byte[] GetDelta(string fileHash, Guid id, TextParser textParser)
        {
            var request = new GetDeltaRequest
            {
                FileHash = fileHash,
                Id = id,
                TextParser = textParser
            };
            var response = GetDelta(request);
            return response.Data;
        }

        /// <inheritdoc cref="LpmService" />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public KeepAlivePatrollerResponse KeepAlivePatroller(KeepAlivePatrollerRequest request)
        {
            bool successful;
            var client52Response = m_client52.KeepAlivePatroller(request.UnitId, out successful);
            var response = new KeepAlivePatrollerResponse()
            {
                Successful = successful,
                FailureReason = (FailureReason)client52Response
            };
            return response;
        }

        /// <inheritdoc />
        public FailureReason KeepAlivePatroller(Guid unitId, out bool successful)
        {
            var request = new KeepAlivePatrollerRequest()
            {
                UnitId = unitId
            };
            var response = KeepAlivePatroller(request);
            successful = response.Successful;
            return response.FailureReason;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public GetDateTimeUtcResponse GetDateTimeUtc(GetDateTimeUtcRequest request)
        {
            var client52Response = m_client52.GetDateTimeUtc();
            var response = new GetDateTimeUtcResponse()
            {
                DateTimeUtc = client52Response
            };
            return response;
        }

        /// <inheritdoc />
        public DateTime GetDateTimeUtc()
        {
            var request = new GetDateTimeUtcRequest();
            var response = GetDateTimeUtc(request);
            return response.DateTimeUtc;
        }

        #region Advanced API

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public GetSpecificPacketResponse GetSpecificPacket(GetSpecificPacketRequest request)
        {
            var packet = m_client52.GetSpecificPacket(
                Id: request.Id,
                IsHotlistFile: request.IsHotlistFile,
                IsXmlFile: request.IsXmlFile,
                PacketNb: request.PacketNb);
            var response = new GetSpecificPacketResponse()
            {
                Data = packet
            };
            return response;
        }

        /// <inheritdoc />
        public byte[] GetSpecificPacket(Guid id, bool isHotlistFile, bool isXmlFile, int packetNb)
        {
            var request = new GetSpecificPacketRequest()
            {
                Id = id,
                IsHotlistFile = isHotlistFile,
                IsXmlFile = isXmlFile,
                PacketNb = packetNb
            };
            var response = ((LpmService)this).GetSpecificPacket(request);
            return response.Data;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public GetSpecificDeltaPacketResponse GetSpecificDeltaPacket(GetSpecificDeltaPacketRequest request)
        {
            var packet = m_client52.GetSpecificDeltaPacket(
                FileHash: request.FileHash,
                Id: request.Id,
                IsHotlistFile: request.IsHotlistFile,
                PacketNb: request.PacketNb,
                TotalPacketNb: request.TotalPacketNb);
            var response = new GetSpecificDeltaPacketResponse()
            {
                Data = packet
            };
            return response;
        }

        /// <inheritdoc />
        public byte[] GetSpecificDeltaPacket(string fileHash, Guid id, bool isHotlistFile, int packetNb, int totalPacketNb)
        {
            var request = new GetSpecificDeltaPacketRequest()
            {
                FileHash = fileHash,
                Id = id,
                IsHotlistFile = isHotlistFile,
                PacketNb = packetNb,
                TotalPacketNb = totalPacketNb
            };
            var response = GetSpecificDeltaPacket(request);
            return response.Data;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ChangePatrollerUserPasswordResponse ChangePatrollerUserPassword(ChangePatrollerUserPasswordRequest request)
        {
            DateTime passwordExpirationDate;
            var successful = m_client52.ChangePatrollerUserPassword(
                NewPassword: request.NewPassword,
                OldPassword: request.OldPassword,
                UserId: request.UserId,
                PasswordExpirationDate: out passwordExpirationDate);
            var response = new ChangePatrollerUserPasswordResponse()
            {
                IsSuccessful = successful,
                PasswordExpirationDate = passwordExpirationDate
            };
            return response;
        }

        /// <inheritdoc />
        public bool ChangePatrollerUserPassword(string oldPassword, string newPassword, Guid userId, out DateTime passwordExpirationDate)
        {
            var request = new ChangePatrollerUserPasswordRequest()
            {
                NewPassword = newPassword,
                UserId = userId,
                OldPassword = oldPassword
            };
            var response = ChangePatrollerUserPassword(request);
            passwordExpirationDate = response.PasswordExpirationDate;
            return response.IsSuccessful;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Payload ProcessMessage(Payload request)
        {
            return new Payload();
        }

        /// <inheritdoc />
        public void ProcessMessage(ref string data, ref Guid id, ref Version version)
        {
            var request = new Payload()
            {
                Data = data,
                Id = id,
                Version = version
            };
            var response = ProcessMessage(request);

            data = response.Data;
            id = response.Id;
            version = response.Version;
        }
        #endregion Advanced API

        /// <summary>
        ///   Converts the specified 6.x <see cref="PatrollerInfo"/> object to a native 5.2 equivalent object.
        /// </summary>
        /// <param name="patrollerInfo">The patroller information.</param>
        /// <returns>The 5.2 <see cref="PatrollerInfo"/> object.</returns>
        private static GeneratedProxy52.PatrollerInfo ConvertTo52(Services.GeneratedProxy.PatrollerInfo patrollerInfo)
        {
            var client52PatrollerInfo = patrollerInfo == null ? null : new GeneratedProxy52.PatrollerInfo()
            {
                ExtensionData = patrollerInfo.ExtensionData,
                IPAddress = patrollerInfo.IPAddress,
                LastPatrollerNameUpdated = patrollerInfo.LastPatrollerNameUpdated,
                LprUnits = ConvertTo52(patrollerInfo.LprUnits),
                MachineName = patrollerInfo.MachineName,
                PatrollerId = patrollerInfo.PatrollerId,
                PatrollerName = patrollerInfo.PatrollerName,
                PatrollerType = (GeneratedProxy52.PatrollerSubtype)(byte)patrollerInfo.PatrollerType,
                PrivacySettings = ConvertTo52(patrollerInfo.PrivacySettings),
                SoftwareVersion = patrollerInfo.SoftwareVersion,
                TimeZoneId = patrollerInfo.TimeZoneId
            };
            return client52PatrollerInfo;
        }

        /// <summary>
        ///   Converts the specified 6.x <see cref="PatrollerReadData"/> object to a native 5.2 equivalent object.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The 5.2 <see cref="PatrollerReadData"/> object.</returns>
        private static GeneratedProxy52.PatrollerReadData ConvertTo52(Services.GeneratedProxy.PatrollerReadData data)
        {
            var client52Data = data == null ? null : new GeneratedProxy52.PatrollerReadData
            {
                AnalyticsInfos = data.AnalyticsInfos,
                CameraOrientation = (GeneratedProxy52.CameraOrientationType)data.CameraOrientation,
                CivicNumber = data.CivicNumber,
                ContextImage = data.ContextImage,
                ExtensionData = data.ExtensionData,
                HasValidWatermark = data.HasValidWatermark,
                IsManualEntry = data.IsManualEntry,
                IsProtected = data.IsProtected,
                LotId = data.LotId,
                LprImage = data.LprImage,
                OverviewOrTireImage = data.OverviewOrTireImage,
                PermitId = data.PermitId,
                PlateNumber = data.PlateNumber,
                PositionData = data.PositionData == null ? null : new GeneratedProxy52.PositionData
                {
                    ExtensionData = data.PositionData.ExtensionData,
                    Heading = data.PositionData.Heading,
                    PositionId = data.PositionData.PositionId,
                    Speed = data.PositionData.Speed,
                    TimestampUtc = data.PositionData.TimestampUtc,
                    X = data.PositionData.X,
                    Y = data.PositionData.Y
                },
                ReadId = data.ReadId,
                RuleId = data.RuleId,
                SnappedX = data.SnappedX,
                SnappedY = data.SnappedY,
                State = data.State,
                StreetName = data.StreetName,
                TimestampUtc = data.TimestampUtc,
                UserId = data.UserId,
                X = data.X,
                Y = data.Y
            };
            return client52Data;
        }

        /// <summary>
        ///   Converts the specified 6.x <see cref="TextParser"/> object to a native 5.2 equivalent object.
        /// </summary>
        /// <param name="textParser">The data.</param>
        /// <returns>The 5.2 <see cref="TextParser"/> object.</returns>
        private static GeneratedProxy52.TextParser ConvertTo52(TextParser textParser)
        {
            var client52TextParser = textParser == null ? null : new GeneratedProxy52.TextParser()
            {
                AttributeDelimiterk__BackingField = textParser.AttributeDelimiterk__BackingField,
                Attributesk__BackingField = ConvertTo52(textParser.Attributesk__BackingField),
                CommentsFilterk__BackingField = textParser.CommentsFilterk__BackingField,
                ExtensionData = textParser.ExtensionData
            };
            return client52TextParser;
        }

        /// <summary>
        ///   Converts the specified 6.x <see cref="PrivacyDataSettings"/> object to a native 5.2 equivalent object.
        /// </summary>
        /// <param name="privacyDataSettings">The privacy data settings.</param>
        /// <returns>The 5.2 <see cref="PrivacyDataSettings"/> object.</returns>
        private static GeneratedProxy52.PrivacyDataSettings ConvertTo52(global::Lantedor.QualaZo.Common.Services.GeneratedProxy.PrivacyDataSettings privacyDataSettings)
        {
            var client52PrivacyDataSettings = privacyDataSettings == null ? null : new GeneratedProxy52.PrivacyDataSettings
            {
                ContextImage = privacyDataSettings.ContextImage,
                ExtensionData = privacyDataSettings.ExtensionData,
                LicensePlateImage = privacyDataSettings.LicensePlateImage,
                LicensePlateNumber = privacyDataSettings.LicensePlateNumber,
                TireImage = privacyDataSettings.TireImage
            };
            return client52PrivacyDataSettings;
        }

        /// <summary>
        ///   Converts the specified 6.x <see cref="PatrollerLprUnitInfo"/> array to a native 5.2 equivalent array.
        /// </summary>
        /// <param name="patrollerLprUnitInfo">The array of 6.x <see cref="PatrollerLprUnitInfo"/>.</param>
        /// <returns>The converted 5.2 <see cref="PatrollerLprUnitInfo"/> array.</returns>
        private static GeneratedProxy52.PatrollerLprUnitInfo[] ConvertTo52(global::Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerLprUnitInfo[] patrollerLprUnitInfo)
        {
            var convertedInfo = new System.Collections.Generic.List<GeneratedProxy52.PatrollerLprUnitInfo>();
            if (patrollerLprUnitInfo != null)
            {
                foreach (var info in patrollerLprUnitInfo)
                {
                    if (info != null)
                    {
                        var patrollerInfo = new GeneratedProxy52.PatrollerLprUnitInfo()
                        {
                            ExtensionData = info.ExtensionData,
                            FirmawareVersion = info.FirmawareVersion,
                            LprCamerasOrientations = ConvertTo52(info.LprCamerasOrientations),
                            SoftwareVersion = info.SoftwareVersion
                        };
                        convertedInfo.Add(patrollerInfo);
                    }
                }
            }

            return convertedInfo.ToArray();
        }

        /// <summary>
        ///   Converts the specified 6.x lpr camera-to-<see cref="global::Lantedor.QualaZo.Common.Services.GeneratedProxy.CameraOrientationType"/> dictionary to a native 5.2 equivalent dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The 5.2 lpr camera-to-<see cref="CameraOrientationType"/> dictionary.</returns>
        private static System.Collections.Generic.Dictionary<string, GeneratedProxy52.CameraOrientationType> ConvertTo52(System.Collections.Generic.Dictionary<string, global::Lantedor.QualaZo.Common.Services.GeneratedProxy.CameraOrientationType> dictionary)
        {
            System.Collections.Generic.Dictionary<string, GeneratedProxy52.CameraOrientationType> convertedDictionary = null;
            if (dictionary != null)
            {
                convertedDictionary = new System.Collections.Generic.Dictionary<string, GeneratedProxy52.CameraOrientationType>();
                foreach (var kvp in dictionary)
                {
                    convertedDictionary.Add(kvp.Key, (GeneratedProxy52.CameraOrientationType)kvp.Value);
                }
            }

            return convertedDictionary;
        }

        /// <summary>
        ///   Converts the specified 6.x <see cref="global::Lantedor.QualaZo.Common.Services.GeneratedProxy.Attribute"/> array to a native 5.2 equivalent array.
        /// </summary>
        /// <param name="attributes">The <see cref="global::Lantedor.QualaZo.Common.Services.GeneratedProxy.Attribute"/> array to convert.</param>
        /// <returns>The converted 5.2 <see cref="Attribute"/> array.</returns>
        private static GeneratedProxy52.Attribute[] ConvertTo52(global::Lantedor.QualaZo.Common.Services.GeneratedProxy.Attribute[] attributes)
        {
            var convertedAttributes = new System.Collections.Generic.List<GeneratedProxy52.Attribute>();
            if (attributes != null)
            {
                foreach (var attribute in attributes)
                {
                    if (attribute != null)
                    {
                        var convertedAttribute = new GeneratedProxy52.Attribute
                        {
                            DateFormat = attribute.DateFormat,
                            ExtensionData = attribute.ExtensionData,
                            DefaultValue = attribute.DefaultValue,
                            IsMandatory = attribute.IsMandatory,
                            Key = attribute.Key,
                            Length = attribute.Length,
                            Start = attribute.Start,
                            Translations = ConvertTo52(attribute.Translations)
                        };

                        convertedAttributes.Add(convertedAttribute);
                    }
                }
            }

            return convertedAttributes.ToArray();
        }

        /// <summary>
        ///   Converts the specified array of 6.x <see cref="Translation"/> objects to a native 5.2 equivalent.
        /// </summary>
        /// <param name="translations">The translations.</param>
        /// <returns>The converted 5.2 <see cref="Translation"/> array, or <see langword="null"/> if <paramref name="translations"/> is <see langword="null"/>.</returns>
        private static GeneratedProxy52.Translation[] ConvertTo52(global::Lantedor.QualaZo.Common.Services.GeneratedProxy.Translation[] translations)
        {
            if (translations == null)
            {
                return null;
            }

            var convertedTranslations = new System.Collections.Generic.List<global::Lantedor.QualaZo.Common.Services.GeneratedProxy52.Translation>();
            foreach (var translation in translations)
            {
                var convertedTranslation = new global::Lantedor.QualaZo.Common.Services.GeneratedProxy52.Translation
                {
                    ExtensionData = translation.ExtensionData,
                    Owner = ConvertTo52(translation.Owner),
                    m_from = translation.m_from,
                    m_to = translation.m_to
                };

                convertedTranslations.Add(convertedTranslation);
            }

            return convertedTranslations.ToArray();
        }

    }
}
