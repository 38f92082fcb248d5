namespace Lantedor.QualaZo.Common.Services.GeneratedProxy52 {
    using System;
    using Lantedor.QualaZo.Common.Services.GeneratedProxy;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSpecificPacketRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetSpecificPacketRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public System.Guid Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public bool IsHotlistFile;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=2)]
        public bool IsXmlFile;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=3)]
        public int PacketNb;
        
        public GetSpecificPacketRequest() {
        }
        
        public GetSpecificPacketRequest(System.Guid Id, bool IsHotlistFile, bool IsXmlFile, int PacketNb) {
            this.Id = Id;
            this.IsHotlistFile = IsHotlistFile;
            this.IsXmlFile = IsXmlFile;
            this.PacketNb = PacketNb;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSpecificDeltaPacketRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetSpecificDeltaPacketRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public string FileHash;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public System.Guid Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=2)]
        public bool IsHotlistFile;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=3)]
        public int PacketNb;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=4)]
        public int TotalPacketNb;
        
        public GetSpecificDeltaPacketRequest() {
        }
        
        public GetSpecificDeltaPacketRequest(string FileHash, System.Guid Id, bool IsHotlistFile, int PacketNb, int TotalPacketNb) {
            this.FileHash = FileHash;
            this.Id = Id;
            this.IsHotlistFile = IsHotlistFile;
            this.PacketNb = PacketNb;
            this.TotalPacketNb = TotalPacketNb;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ChangePatrollerUserPasswordRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ChangePatrollerUserPasswordRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public string NewPassword;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public System.Guid UserId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=2)]
        public string OldPassword;
        
        public ChangePatrollerUserPasswordRequest() {
        }
        
        public ChangePatrollerUserPasswordRequest(string NewPassword, System.Guid UserId, string OldPassword) {
            this.NewPassword = NewPassword;
            this.UserId = UserId;
            this.OldPassword = OldPassword;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ChangePatrollerUserPasswordResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ChangePatrollerUserPasswordResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public bool IsSuccessful;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public System.DateTime PasswordExpirationDate;
        
        public ChangePatrollerUserPasswordResponse() {
        }
        
        public ChangePatrollerUserPasswordResponse(bool IsSuccessful, System.DateTime PasswordExpirationDate) {
            this.IsSuccessful = IsSuccessful;
            this.PasswordExpirationDate = PasswordExpirationDate;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class LpmServiceClient : System.ServiceModel.ClientBase<ILpmService>, ILpmService {
        
        public LpmServiceClient() {
        }
        
        public LpmServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LpmServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LpmServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LpmServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessPatrollerPositionResponse ILpmService.ProcessPatrollerPosition(ProcessPatrollerPositionRequest request) {
            return base.Channel.ProcessPatrollerPosition(request);
        }
        
        public FailureReason ProcessPatrollerPosition(PatrollerInfo PatrollerInfo, PositionData PositionData, out bool Successful) {
            ProcessPatrollerPositionRequest inValue = new ProcessPatrollerPositionRequest();
            inValue.PatrollerInfo = PatrollerInfo;
            inValue.PositionData = PositionData;
            ProcessPatrollerPositionResponse retVal = ((ILpmService)(this)).ProcessPatrollerPosition(inValue);
            Successful = retVal.Successful;
            return retVal.FailureReason;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessHitResponse ILpmService.ProcessHit(ProcessHitRequest request) {
            return base.Channel.ProcessHit(request);
        }
        
        public FailureReason ProcessHit(PatrollerInfo PatrollerInfo, HitData HitData, out bool Successful) {
            ProcessHitRequest inValue = new ProcessHitRequest();
            inValue.PatrollerInfo = PatrollerInfo;
            inValue.HitData = HitData;
            ProcessHitResponse retVal = ((ILpmService)(this)).ProcessHit(inValue);
            Successful = retVal.Successful;
            return retVal.FailureReason;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessPatrollerReadResponse ILpmService.ProcessPatrollerRead(ProcessPatrollerReadRequest request) {
            return base.Channel.ProcessPatrollerRead(request);
        }
        
        public FailureReason ProcessPatrollerRead(PatrollerInfo PatrollerInfo, PatrollerReadData ReadData, out bool Successful) {
            ProcessPatrollerReadRequest inValue = new ProcessPatrollerReadRequest();
            inValue.PatrollerInfo = PatrollerInfo;
            inValue.ReadData = ReadData;
            ProcessPatrollerReadResponse retVal = ((ILpmService)(this)).ProcessPatrollerRead(inValue);
            Successful = retVal.Successful;
            return retVal.FailureReason;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessLprUnitReadResponse ILpmService.ProcessLprUnitRead(ProcessLprUnitReadRequest request) {
            return base.Channel.ProcessLprUnitRead(request);
        }
        
        public FailureReason ProcessLprUnitRead(LprUnitReadData ReadData, out bool Successful) {
            ProcessLprUnitReadRequest inValue = new ProcessLprUnitReadRequest();
            inValue.ReadData = ReadData;
            ProcessLprUnitReadResponse retVal = ((ILpmService)(this)).ProcessLprUnitRead(inValue);
            Successful = retVal.Successful;
            return retVal.FailureReason;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PatrollerConnectResponse ILpmService.PatrollerConnect(PatrollerConnectRequest request) {
            return base.Channel.PatrollerConnect(request);
        }
        
        public ConnectionResult PatrollerConnect(PatrollerInfo PatrollerInfo) {
            PatrollerConnectRequest inValue = new PatrollerConnectRequest();
            inValue.PatrollerInfo = PatrollerInfo;
            PatrollerConnectResponse retVal = ((ILpmService)(this)).PatrollerConnect(inValue);
            return retVal.ConnectionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PatrollerDisconnectResponse ILpmService.PatrollerDisconnect(PatrollerDisconnectRequest request) {
            return base.Channel.PatrollerDisconnect(request);
        }
        
        public void PatrollerDisconnect(System.Guid UnitId) {
            PatrollerDisconnectRequest inValue = new PatrollerDisconnectRequest();
            inValue.UnitId = UnitId;
            PatrollerDisconnectResponse retVal = ((ILpmService)(this)).PatrollerDisconnect(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SendOffloadDataResponse ILpmService.SendOffloadData(SendOffloadDataRequest request) {
            return base.Channel.SendOffloadData(request);
        }
        
        public bool SendOffloadData(byte[] OffloadData) {
            SendOffloadDataRequest inValue = new SendOffloadDataRequest();
            inValue.OffloadData = OffloadData;
            SendOffloadDataResponse retVal = ((ILpmService)(this)).SendOffloadData(inValue);
            return retVal.Successful;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        KeepAliveResponse ILpmService.KeepAlive(KeepAliveRequest request) {
            return base.Channel.KeepAlive(request);
        }
        
        public void KeepAlive() {
            KeepAliveRequest inValue = new KeepAliveRequest();
            KeepAliveResponse retVal = ((ILpmService)(this)).KeepAlive(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LprUnitConnectResponse ILpmService.LprUnitConnect(LprUnitConnectRequest request) {
            return base.Channel.LprUnitConnect(request);
        }
        
        public ConnectionResult LprUnitConnect(LprUnitInfo PlateReaderInfo) {
            LprUnitConnectRequest inValue = new LprUnitConnectRequest();
            inValue.PlateReaderInfo = PlateReaderInfo;
            LprUnitConnectResponse retVal = ((ILpmService)(this)).LprUnitConnect(inValue);
            return retVal.ConnectionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LprUnitDisconnectResponse ILpmService.LprUnitDisconnect(LprUnitDisconnectRequest request) {
            return base.Channel.LprUnitDisconnect(request);
        }
        
        public void LprUnitDisconnect(string LprUnitSerialNumber) {
            LprUnitDisconnectRequest inValue = new LprUnitDisconnectRequest();
            inValue.LprUnitSerialNumber = LprUnitSerialNumber;
            LprUnitDisconnectResponse retVal = ((ILpmService)(this)).LprUnitDisconnect(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPatrollerUsersResponse ILpmService.GetPatrollerUsers(GetPatrollerUsersRequest request) {
            return base.Channel.GetPatrollerUsers(request);
        }
        
        public UserInfo[] GetPatrollerUsers(System.Guid UnitId) {
            GetPatrollerUsersRequest inValue = new GetPatrollerUsersRequest();
            inValue.UnitId = UnitId;
            GetPatrollerUsersResponse retVal = ((ILpmService)(this)).GetPatrollerUsers(inValue);
            return retVal.PatrollerUsers;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDataResponse ILpmService.GetData(GetDataRequest request) {
            return base.Channel.GetData(request);
        }
        
        public byte[] GetData(DataType DataType, bool ExpeditiveOnly, bool FirstGetSinceLogon, string HotlistHash, System.Guid HotlistId, System.Guid SenderId, TextParser TextParser) {
            GetDataRequest inValue = new GetDataRequest();
            inValue.DataType = DataType;
            inValue.ExpeditiveOnly = ExpeditiveOnly;
            inValue.FirstGetSinceLogon = FirstGetSinceLogon;
            inValue.HotlistHash = HotlistHash;
            inValue.HotlistId = HotlistId;
            inValue.SenderId = SenderId;
            inValue.TextParser = TextParser;
            GetDataResponse retVal = ((ILpmService)(this)).GetData(inValue);
            return retVal.Data;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDeltaResponse ILpmService.GetDelta(GetDeltaRequest request) {
            return base.Channel.GetDelta(request);
        }
        
        public byte[] GetDelta(string FileHash, System.Guid Id, TextParser TextParser) {
            GetDeltaRequest inValue = new GetDeltaRequest();
            inValue.FileHash = FileHash;
            inValue.Id = Id;
            inValue.TextParser = TextParser;
            GetDeltaResponse retVal = ((ILpmService)(this)).GetDelta(inValue);
            return retVal.Data;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        KeepAlivePatrollerResponse ILpmService.KeepAlivePatroller(KeepAlivePatrollerRequest request) {
            return base.Channel.KeepAlivePatroller(request);
        }
        
        public FailureReason KeepAlivePatroller(System.Guid UnitId, out bool Successful) {
            KeepAlivePatrollerRequest inValue = new KeepAlivePatrollerRequest();
            inValue.UnitId = UnitId;
            KeepAlivePatrollerResponse retVal = ((ILpmService)(this)).KeepAlivePatroller(inValue);
            Successful = retVal.Successful;
            return retVal.FailureReason;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDateTimeUtcResponse ILpmService.GetDateTimeUtc(GetDateTimeUtcRequest request) {
            return base.Channel.GetDateTimeUtc(request);
        }
        
        public System.DateTime GetDateTimeUtc() {
            GetDateTimeUtcRequest inValue = new GetDateTimeUtcRequest();
            GetDateTimeUtcResponse retVal = ((ILpmService)(this)).GetDateTimeUtc(inValue);
            return retVal.DateTimeUtc;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSpecificPacketResponse ILpmService.GetSpecificPacket(GetSpecificPacketRequest request) {
            return base.Channel.GetSpecificPacket(request);
        }
        
        public byte[] GetSpecificPacket(System.Guid Id, bool IsHotlistFile, bool IsXmlFile, int PacketNb) {
            GetSpecificPacketRequest inValue = new GetSpecificPacketRequest();
            inValue.Id = Id;
            inValue.IsHotlistFile = IsHotlistFile;
            inValue.IsXmlFile = IsXmlFile;
            inValue.PacketNb = PacketNb;
            GetSpecificPacketResponse retVal = ((ILpmService)(this)).GetSpecificPacket(inValue);
            return retVal.Data;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSpecificDeltaPacketResponse ILpmService.GetSpecificDeltaPacket(GetSpecificDeltaPacketRequest request) {
            return base.Channel.GetSpecificDeltaPacket(request);
        }
        
        public byte[] GetSpecificDeltaPacket(string FileHash, System.Guid Id, bool IsHotlistFile, int PacketNb, int TotalPacketNb) {
            GetSpecificDeltaPacketRequest inValue = new GetSpecificDeltaPacketRequest();
            inValue.FileHash = FileHash;
            inValue.Id = Id;
            inValue.IsHotlistFile = IsHotlistFile;
            inValue.PacketNb = PacketNb;
            inValue.TotalPacketNb = TotalPacketNb;
            GetSpecificDeltaPacketResponse retVal = ((ILpmService)(this)).GetSpecificDeltaPacket(inValue);
            return retVal.Data;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ChangePatrollerUserPasswordResponse ILpmService.ChangePatrollerUserPassword(ChangePatrollerUserPasswordRequest request) {
            return base.Channel.ChangePatrollerUserPassword(request);
        }
        
        public bool ChangePatrollerUserPassword(string OldPassword, string NewPassword, System.Guid UserId, out System.DateTime PasswordExpirationDate) {
            ChangePatrollerUserPasswordRequest inValue = new ChangePatrollerUserPasswordRequest();
            inValue.NewPassword = NewPassword;
            inValue.UserId = UserId;
            inValue.OldPassword = OldPassword;
            ChangePatrollerUserPasswordResponse retVal = ((ILpmService)(this)).ChangePatrollerUserPassword(inValue);
            PasswordExpirationDate = retVal.PasswordExpirationDate;
            return retVal.IsSuccessful;
        }
    }
}
