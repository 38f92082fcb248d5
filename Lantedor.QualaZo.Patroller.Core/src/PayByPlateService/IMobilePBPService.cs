namespace Lantedor.QualaZo.Patroller.Core.PayByPlateService
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Genetec.QualaZo.Patroller.Core.PayByPlateService.IMobilePBPService")]
    public interface IMobilePBPService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/ActivateMatching", ReplyAction="http://tempuri.org/IMobilePBPService/ActivateMatchingResponse")]
        void ActivateMatching(bool activate, System.Guid[] plateContainers);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/ActivateMatching", ReplyAction="http://tempuri.org/IMobilePBPService/ActivateMatchingResponse")]
        System.Threading.Tasks.Task ActivateMatchingAsync(bool activate, System.Guid[] plateContainers);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/IsPermitConfiguredWithPlugin", ReplyAction="http://tempuri.org/IMobilePBPService/IsPermitConfiguredWithPluginResponse")]
        bool IsPermitConfiguredWithPlugin(System.Guid plateContainer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/IsPermitConfiguredWithPlugin", ReplyAction="http://tempuri.org/IMobilePBPService/IsPermitConfiguredWithPluginResponse")]
        System.Threading.Tasks.Task<bool> IsPermitConfiguredWithPluginAsync(System.Guid plateContainer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/IsPermitHitsValid", ReplyAction="http://tempuri.org/IMobilePBPService/IsPermitHitsValidResponse")]
        IsPermitHitsValidResult[] IsPermitHitsValid(PermitHit[] permitHits, System.Guid unitId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/IsPermitHitsValid", ReplyAction="http://tempuri.org/IMobilePBPService/IsPermitHitsValidResponse")]
        System.Threading.Tasks.Task<IsPermitHitsValidResult[]> IsPermitHitsValidAsync(PermitHit[] permitHits, System.Guid unitId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/IsPermitHitValid", ReplyAction="http://tempuri.org/IMobilePBPService/IsPermitHitValidResponse")]
        LastChanceLookupResult IsPermitHitValid(System.Guid entity, Plate plate, Plate[] sharedPermitHitPlates);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/IsPermitHitValid", ReplyAction="http://tempuri.org/IMobilePBPService/IsPermitHitValidResponse")]
        System.Threading.Tasks.Task<LastChanceLookupResult> IsPermitHitValidAsync(System.Guid entity, Plate plate, Plate[] sharedPermitHitPlates);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/IsPermitHitValidUsingTimeZoneId", ReplyAction="http://tempuri.org/IMobilePBPService/IsPermitHitValidUsingTimeZoneIdResponse")]
        LastChanceLookupResult IsPermitHitValidUsingTimeZoneId(System.Guid entity, Plate plate, Plate[] sharedPermitHitPlates, System.Guid unitId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/IsPermitHitValidUsingTimeZoneId", ReplyAction="http://tempuri.org/IMobilePBPService/IsPermitHitValidUsingTimeZoneIdResponse")]
        System.Threading.Tasks.Task<LastChanceLookupResult> IsPermitHitValidUsingTimeZoneIdAsync(System.Guid entity, Plate plate, Plate[] sharedPermitHitPlates, System.Guid unitId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/Ping", ReplyAction="http://tempuri.org/IMobilePBPService/PingResponse")]
        bool Ping();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/Ping", ReplyAction="http://tempuri.org/IMobilePBPService/PingResponse")]
        System.Threading.Tasks.Task<bool> PingAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/RequestPlateDataUpdate", ReplyAction="http://tempuri.org/IMobilePBPService/RequestPlateDataUpdateResponse")]
        PlateDataSyncResult RequestPlateDataUpdate(System.Guid entity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMobilePBPService/RequestPlateDataUpdate", ReplyAction="http://tempuri.org/IMobilePBPService/RequestPlateDataUpdateResponse")]
        System.Threading.Tasks.Task<PlateDataSyncResult> RequestPlateDataUpdateAsync(System.Guid entity);
    }
    
    /// <summary>
    /// Reasons why the service could not confirm the permit validity
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LastChanceLookupResult", Namespace="http://schemas.datacontract.org/2004/07/Genetec.Plugins.MobilePBP.Service.Data")]
    public enum LastChanceLookupResult : int
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HitValid = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HitInvalid = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PayProviderError = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RequestTimeout = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnexpectedError = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PermitNotConfigured = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PermitNotFoundError = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MatcherNotReady = 7,
    }
    
    /// <summary>
    /// The result of the synchronization request
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PermitSyncResult", Namespace="http://schemas.datacontract.org/2004/07/Genetec.Plugins.MobilePBP.Service.Data")]
    public enum PermitSyncResult : int
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateSuccessful = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpToDate = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CouldNotFindPermit = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PermitNotConfigured = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PayProviderError = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RequestTimeout = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnexpectedError = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Scheduled = 7,
    }
}
