namespace Lantedor.QualaZo.Common.Services.GeneratedProxy52 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://lantedor.com/", ConfigurationName="Lantedor.QualaZo.Common.Services.GeneratedProxy52.ILpmService")]
    public interface ILpmService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/ProcessPatrollerPosition", ReplyAction="http://lantedor.com/ILpmService/ProcessPatrollerPositionResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.ProcessPatrollerPositionResponse ProcessPatrollerPosition(Lantedor.QualaZo.Common.Services.GeneratedProxy52.ProcessPatrollerPositionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/ProcessHit", ReplyAction="http://lantedor.com/ILpmService/ProcessHitResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.ProcessHitResponse ProcessHit(Lantedor.QualaZo.Common.Services.GeneratedProxy52.ProcessHitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/ProcessPatrollerRead", ReplyAction="http://lantedor.com/ILpmService/ProcessPatrollerReadResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.ProcessPatrollerReadResponse ProcessPatrollerRead(Lantedor.QualaZo.Common.Services.GeneratedProxy52.ProcessPatrollerReadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/ProcessLprUnitRead", ReplyAction="http://lantedor.com/ILpmService/ProcessLprUnitReadResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.ProcessLprUnitReadResponse ProcessLprUnitRead(Lantedor.QualaZo.Common.Services.GeneratedProxy52.ProcessLprUnitReadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/PatrollerConnect", ReplyAction="http://lantedor.com/ILpmService/PatrollerConnectResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerConnectResponse PatrollerConnect(Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/PatrollerDisconnect", ReplyAction="http://lantedor.com/ILpmService/PatrollerDisconnectResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerDisconnectResponse PatrollerDisconnect(Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerDisconnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/SendOffloadData", ReplyAction="http://lantedor.com/ILpmService/SendOffloadDataResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.SendOffloadDataResponse SendOffloadData(Lantedor.QualaZo.Common.Services.GeneratedProxy52.SendOffloadDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/KeepAlive", ReplyAction="http://lantedor.com/ILpmService/KeepAliveResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.KeepAliveResponse KeepAlive(Lantedor.QualaZo.Common.Services.GeneratedProxy52.KeepAliveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/LprUnitConnect", ReplyAction="http://lantedor.com/ILpmService/LprUnitConnectResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.LprUnitConnectResponse LprUnitConnect(Lantedor.QualaZo.Common.Services.GeneratedProxy52.LprUnitConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/LprUnitDisconnect", ReplyAction="http://lantedor.com/ILpmService/LprUnitDisconnectResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.LprUnitDisconnectResponse LprUnitDisconnect(Lantedor.QualaZo.Common.Services.GeneratedProxy52.LprUnitDisconnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/GetPatrollerUsers", ReplyAction="http://lantedor.com/ILpmService/GetPatrollerUsersResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetPatrollerUsersResponse GetPatrollerUsers(Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetPatrollerUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/GetData", ReplyAction="http://lantedor.com/ILpmService/GetDataResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetDataResponse GetData(Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/GetDelta", ReplyAction="http://lantedor.com/ILpmService/GetDeltaResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetDeltaResponse GetDelta(Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetDeltaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/KeepAlivePatroller", ReplyAction="http://lantedor.com/ILpmService/KeepAlivePatrollerResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.KeepAlivePatrollerResponse KeepAlivePatroller(Lantedor.QualaZo.Common.Services.GeneratedProxy52.KeepAlivePatrollerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/GetDateTimeUTC", ReplyAction="http://lantedor.com/ILpmService/GetDateTimeUTCResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetDateTimeUtcResponse GetDateTimeUtc(Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetDateTimeUtcRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/GetSpecificPacket", ReplyAction="http://lantedor.com/ILpmService/GetSpecificPacketResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetSpecificPacketResponse GetSpecificPacket(Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetSpecificPacketRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/GetSpecificDeltaPacket", ReplyAction="http://lantedor.com/ILpmService/GetSpecificDeltaPacketResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetSpecificDeltaPacketResponse GetSpecificDeltaPacket(Lantedor.QualaZo.Common.Services.GeneratedProxy52.GetSpecificDeltaPacketRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://lantedor.com/ILpmService/ChangePatrollerUserPassword", ReplyAction="http://lantedor.com/ILpmService/ChangePatrollerUserPasswordResponse")]
        Lantedor.QualaZo.Common.Services.GeneratedProxy52.ChangePatrollerUserPasswordResponse ChangePatrollerUserPassword(Lantedor.QualaZo.Common.Services.GeneratedProxy52.ChangePatrollerUserPasswordRequest request);
    }
}

namespace Lantedor.QualaZo.Common.Services.GeneratedProxy52 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PatrollerSubtype", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Sentinel.Common.Config.Enu" +
        "merations")]
    [System.Flags()]
    public enum PatrollerSubtype : byte {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Legacy = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SupportsMapInfo = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LawEnforcement = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CityParkingEnforcement = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UniversityParkingEnforcement = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ghost = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MobileLicensePlateInventory = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Simulator = 128,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LprUnitCapabilities", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    [System.Flags()]
    public enum LprUnitCapabilities : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IgnoresReboot = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SupportsBackgroundSubstraction = 2,
    }
}
