namespace Lantedor.QualaZo.Common.Services.GeneratedProxy {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CameraOrientationType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Utilities.EnumUtility")]
    [System.FlagsAttribute()]
    public enum CameraOrientationType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Right = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Left = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FrontCenter = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RearLeft = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RearRight = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RearCenter = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DataType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public enum DataType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Zones = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PatrollerSettings = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MatcherSettings = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Users = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HotlistIds = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PermitListIds = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delta = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ErrorType", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Enumerations")]
    public enum ErrorType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failure = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseCheckFailed = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TooManyResults = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConstraintViolation = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteForeignKeyViolation = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecursionViolation = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProxyDeniedModifications = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserLackPrivilege = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangePasswordFailed = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidUserName = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoteProxyDeniedModifications = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EmptyQuery = 12,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FailureReason", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public enum FailureReason : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DatabaseDown = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConversionError = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MissingSoftwareVersion = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SourceEntityNotRecognized = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HitType", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Enumerations")]
    public enum HitType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hotlist = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Overtime = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Permit = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SharedPermit = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CurrentRead = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlternateRead = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SilentHit = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HitUserAction", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Enumerations")]
    public enum HitUserAction : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        [EnumerationAttribute(ResourceId="STE_LABEL_HITUSERACTION_NOTENFORCED")]
        NotEnforced = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        [EnumerationAttribute(ResourceId="STE_LABEL_HITUSERACTION_ACCEPTED")]
        Accepted = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        [EnumerationAttribute(ResourceId="STE_LABEL_HITUSERACTION_REJECTED")]
        Rejected = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        [EnumerationAttribute(ResourceId="STE_LABEL_HITUSERACTION_ENFORCED")]
        Enforced = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.lantedor.com/QualaZo/2013/05", ConfigurationName="Lantedor.QualaZo.Common.Services.GeneratedProxy.LpmService")]
    public interface LpmService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessPatrollerPosition", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessPatrollerPositionResponse")]
        ProcessPatrollerPositionResponse ProcessPatrollerPosition(ProcessPatrollerPositionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessHit", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessHitResponse")]
        ProcessHitResponse ProcessHit(ProcessHitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessPatrollerRead", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessPatrollerReadResponse")]
        ProcessPatrollerReadResponse ProcessPatrollerRead(ProcessPatrollerReadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessLprUnitRead", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessLprUnitReadResponse")]
        ProcessLprUnitReadResponse ProcessLprUnitRead(ProcessLprUnitReadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/PatrollerConnect", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/PatrollerConnectResponse")]
        PatrollerConnectResponse PatrollerConnect(PatrollerConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/PatrollerDisconnect", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/PatrollerDisconnectResponse")]
        PatrollerDisconnectResponse PatrollerDisconnect(PatrollerDisconnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/SendOffloadData", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/SendOffloadDataResponse")]
        SendOffloadDataResponse SendOffloadData(SendOffloadDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/KeepAlive", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/KeepAliveResponse")]
        KeepAliveResponse KeepAlive(KeepAliveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/LprUnitConnect", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/LprUnitConnectResponse")]
        LprUnitConnectResponse LprUnitConnect(LprUnitConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/LprUnitDisconnect", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/LprUnitDisconnectResponse")]
        LprUnitDisconnectResponse LprUnitDisconnect(LprUnitDisconnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetPatrollerUsers", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetPatrollerUsersResponse")]
        GetPatrollerUsersResponse GetPatrollerUsers(GetPatrollerUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetData", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetDataResponse")]
        GetDataResponse GetData(GetDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetDelta", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetDeltaResponse")]
        GetDeltaResponse GetDelta(GetDeltaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/KeepAlivePatroller", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/KeepAlivePatrollerResponse")]
        KeepAlivePatrollerResponse KeepAlivePatroller(KeepAlivePatrollerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetDateTimeUtc", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetDateTimeUtcResponse")]
        GetDateTimeUtcResponse GetDateTimeUtc(GetDateTimeUtcRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetSpecificPacket", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetSpecificPacketResponse")]
        GetSpecificPacketResponse GetSpecificPacket(GetSpecificPacketRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetSpecificDeltaPacket", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/GetSpecificDeltaPacketRespo" +
            "nse")]
        GetSpecificDeltaPacketResponse GetSpecificDeltaPacket(GetSpecificDeltaPacketRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/ChangePatrollerUserPassword", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/ChangePatrollerUserPasswordRespo" +
            "nse")]
        ChangePatrollerUserPasswordResponse ChangePatrollerUserPassword(ChangePatrollerUserPasswordRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessMessage", ReplyAction="http://www.lantedor.com/QualaZo/2013/05/LpmService/ProcessMessageResponse")]
        Payload ProcessMessage(Payload request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LprUnitCapabilities", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    [System.FlagsAttribute()]
    public enum LprUnitCapabilities : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IgnoresReboot = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SupportsBackgroundSubstraction = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PatrollerSubtype", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Sentinel.Common.Config.Enumera" +
        "tions")]
    [System.FlagsAttribute()]
    public enum PatrollerSubtype : byte {
        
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
}
