/*
 * Message contracts of the 5.2 LPM service contract: the requests and responses that
 * LpmService.cs and Reference.cs do not hold.
 * No service description was at hand, so these contracts are written by hand from what the
 * clients, the LpmServicesHelpers, the adapters and the other parts read and write, in the form
 * svcutil gives the contracts beside them.
 */
namespace Lantedor.QualaZo.Common.Services.GeneratedProxy52 {
    using System;
    
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPatrollerPositionRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProcessPatrollerPositionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public PatrollerInfo PatrollerInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public PositionData PositionData;
        
        public ProcessPatrollerPositionRequest() {
        }
        
        public ProcessPatrollerPositionRequest(PatrollerInfo PatrollerInfo, PositionData PositionData) {
            this.PatrollerInfo = PatrollerInfo;
            this.PositionData = PositionData;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPatrollerPositionResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProcessPatrollerPositionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public FailureReason FailureReason;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public bool Successful;
        
        public ProcessPatrollerPositionResponse() {
        }
        
        public ProcessPatrollerPositionResponse(FailureReason FailureReason, bool Successful) {
            this.FailureReason = FailureReason;
            this.Successful = Successful;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessHitRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProcessHitRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public PatrollerInfo PatrollerInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public HitData HitData;
        
        public ProcessHitRequest() {
        }
        
        public ProcessHitRequest(PatrollerInfo PatrollerInfo, HitData HitData) {
            this.PatrollerInfo = PatrollerInfo;
            this.HitData = HitData;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessHitResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProcessHitResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public FailureReason FailureReason;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public bool Successful;
        
        public ProcessHitResponse() {
        }
        
        public ProcessHitResponse(FailureReason FailureReason, bool Successful) {
            this.FailureReason = FailureReason;
            this.Successful = Successful;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPatrollerReadRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProcessPatrollerReadRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public PatrollerInfo PatrollerInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public PatrollerReadData ReadData;
        
        public ProcessPatrollerReadRequest() {
        }
        
        public ProcessPatrollerReadRequest(PatrollerInfo PatrollerInfo, PatrollerReadData ReadData) {
            this.PatrollerInfo = PatrollerInfo;
            this.ReadData = ReadData;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPatrollerReadResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProcessPatrollerReadResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public FailureReason FailureReason;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public bool Successful;
        
        public ProcessPatrollerReadResponse() {
        }
        
        public ProcessPatrollerReadResponse(FailureReason FailureReason, bool Successful) {
            this.FailureReason = FailureReason;
            this.Successful = Successful;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessLprUnitReadRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProcessLprUnitReadRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public LprUnitReadData ReadData;
        
        public ProcessLprUnitReadRequest() {
        }
        
        public ProcessLprUnitReadRequest(LprUnitReadData ReadData) {
            this.ReadData = ReadData;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessLprUnitReadResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ProcessLprUnitReadResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public FailureReason FailureReason;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public bool Successful;
        
        public ProcessLprUnitReadResponse() {
        }
        
        public ProcessLprUnitReadResponse(FailureReason FailureReason, bool Successful) {
            this.FailureReason = FailureReason;
            this.Successful = Successful;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PatrollerConnectRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PatrollerConnectRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public PatrollerInfo PatrollerInfo;
        
        public PatrollerConnectRequest() {
        }
        
        public PatrollerConnectRequest(PatrollerInfo PatrollerInfo) {
            this.PatrollerInfo = PatrollerInfo;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PatrollerConnectResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PatrollerConnectResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public ConnectionResult ConnectionResult;
        
        public PatrollerConnectResponse() {
        }
        
        public PatrollerConnectResponse(ConnectionResult ConnectionResult) {
            this.ConnectionResult = ConnectionResult;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PatrollerDisconnectRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PatrollerDisconnectRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public System.Guid UnitId;
        
        public PatrollerDisconnectRequest() {
        }
        
        public PatrollerDisconnectRequest(System.Guid UnitId) {
            this.UnitId = UnitId;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PatrollerDisconnectResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PatrollerDisconnectResponse {
        
        public PatrollerDisconnectResponse() {
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendOffloadDataRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SendOffloadDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public byte[] OffloadData;
        
        public SendOffloadDataRequest() {
        }
        
        public SendOffloadDataRequest(byte[] OffloadData) {
            this.OffloadData = OffloadData;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendOffloadDataResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SendOffloadDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public bool Successful;
        
        public SendOffloadDataResponse() {
        }
        
        public SendOffloadDataResponse(bool Successful) {
            this.Successful = Successful;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="KeepAliveRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class KeepAliveRequest {
        
        public KeepAliveRequest() {
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="KeepAliveResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class KeepAliveResponse {
        
        public KeepAliveResponse() {
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LprUnitConnectRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LprUnitConnectRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public LprUnitInfo PlateReaderInfo;
        
        public LprUnitConnectRequest() {
        }
        
        public LprUnitConnectRequest(LprUnitInfo PlateReaderInfo) {
            this.PlateReaderInfo = PlateReaderInfo;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LprUnitConnectResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LprUnitConnectResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public ConnectionResult ConnectionResult;
        
        public LprUnitConnectResponse() {
        }
        
        public LprUnitConnectResponse(ConnectionResult ConnectionResult) {
            this.ConnectionResult = ConnectionResult;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LprUnitDisconnectRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LprUnitDisconnectRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public string LprUnitSerialNumber;
        
        public LprUnitDisconnectRequest() {
        }
        
        public LprUnitDisconnectRequest(string LprUnitSerialNumber) {
            this.LprUnitSerialNumber = LprUnitSerialNumber;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LprUnitDisconnectResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LprUnitDisconnectResponse {
        
        public LprUnitDisconnectResponse() {
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPatrollerUsersRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetPatrollerUsersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public System.Guid UnitId;
        
        public GetPatrollerUsersRequest() {
        }
        
        public GetPatrollerUsersRequest(System.Guid UnitId) {
            this.UnitId = UnitId;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPatrollerUsersResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetPatrollerUsersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public UserInfo[] PatrollerUsers;
        
        public GetPatrollerUsersResponse() {
        }
        
        public GetPatrollerUsersResponse(UserInfo[] PatrollerUsers) {
            this.PatrollerUsers = PatrollerUsers;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public byte[] Data;
        
        public GetDataResponse() {
        }
        
        public GetDataResponse(byte[] Data) {
            this.Data = Data;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeltaResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetDeltaResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public byte[] Data;
        
        public GetDeltaResponse() {
        }
        
        public GetDeltaResponse(byte[] Data) {
            this.Data = Data;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="KeepAlivePatrollerRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class KeepAlivePatrollerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public System.Guid UnitId;
        
        public KeepAlivePatrollerRequest() {
        }
        
        public KeepAlivePatrollerRequest(System.Guid UnitId) {
            this.UnitId = UnitId;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="KeepAlivePatrollerResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class KeepAlivePatrollerResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public FailureReason FailureReason;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public bool Successful;
        
        public KeepAlivePatrollerResponse() {
        }
        
        public KeepAlivePatrollerResponse(FailureReason FailureReason, bool Successful) {
            this.FailureReason = FailureReason;
            this.Successful = Successful;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDateTimeUtcRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetDateTimeUtcRequest {
        
        public GetDateTimeUtcRequest() {
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDateTimeUtcResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetDateTimeUtcResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public System.DateTime DateTimeUtc;
        
        public GetDateTimeUtcResponse() {
        }
        
        public GetDateTimeUtcResponse(System.DateTime DateTimeUtc) {
            this.DateTimeUtc = DateTimeUtc;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSpecificPacketResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetSpecificPacketResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public byte[] Data;
        
        public GetSpecificPacketResponse() {
        }
        
        public GetSpecificPacketResponse(byte[] Data) {
            this.Data = Data;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSpecificDeltaPacketResponse", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetSpecificDeltaPacketResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public byte[] Data;
        
        public GetSpecificDeltaPacketResponse() {
        }
        
        public GetSpecificDeltaPacketResponse(byte[] Data) {
            this.Data = Data;
        }
    }
}
