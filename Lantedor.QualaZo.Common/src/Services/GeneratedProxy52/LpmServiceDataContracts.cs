/*
 * Data contracts of the 5.2 LPM service contract.
 * No service description was at hand, so these contracts are written by hand from what the
 * clients, the LpmServicesHelpers, the adapters and the other parts read and write, in the form
 * svcutil gives the contracts beside them.
 */
namespace Lantedor.QualaZo.Common.Services.GeneratedProxy52 {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReadData", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerReadData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Lantedor.QualaZo.Common.Services.GeneratedProxy52.LprUnitReadData))]
    public class ReadData : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AnalyticsInfosField;
        
        private byte[] ContextImageField;
        
        private System.Nullable<bool> HasValidWatermarkField;
        
        private byte[] LprImageField;
        
        private string PlateNumberField;
        
        private System.Guid ReadIdField;
        
        private double SnappedXField;
        
        private double SnappedYField;
        
        private string StateField;
        
        private System.DateTime TimestampUtcField;
        
        private double XField;
        
        private double YField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AnalyticsInfos {
            get {
                return this.AnalyticsInfosField;
            }
            set {
                this.AnalyticsInfosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] ContextImage {
            get {
                return this.ContextImageField;
            }
            set {
                this.ContextImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> HasValidWatermark {
            get {
                return this.HasValidWatermarkField;
            }
            set {
                this.HasValidWatermarkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] LprImage {
            get {
                return this.LprImageField;
            }
            set {
                this.LprImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlateNumber {
            get {
                return this.PlateNumberField;
            }
            set {
                this.PlateNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid ReadId {
            get {
                return this.ReadIdField;
            }
            set {
                this.ReadIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SnappedX {
            get {
                return this.SnappedXField;
            }
            set {
                this.SnappedXField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SnappedY {
            get {
                return this.SnappedYField;
            }
            set {
                this.SnappedYField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime TimestampUtc {
            get {
                return this.TimestampUtcField;
            }
            set {
                this.TimestampUtcField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double X {
            get {
                return this.XField;
            }
            set {
                this.XField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Y {
            get {
                return this.YField;
            }
            set {
                this.YField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PatrollerReadData", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class PatrollerReadData : Lantedor.QualaZo.Common.Services.GeneratedProxy52.ReadData {
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.CameraOrientationType CameraOrientationField;
        
        private int CivicNumberField;
        
        private bool IsManualEntryField;
        
        private bool IsProtectedField;
        
        private System.Guid LotIdField;
        
        private byte[] OverviewOrTireImageField;
        
        private System.Guid PermitIdField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.PositionData PositionDataField;
        
        private System.Guid RuleIdField;
        
        private string StreetNameField;
        
        private System.Guid UserIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.CameraOrientationType CameraOrientation {
            get {
                return this.CameraOrientationField;
            }
            set {
                this.CameraOrientationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CivicNumber {
            get {
                return this.CivicNumberField;
            }
            set {
                this.CivicNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsManualEntry {
            get {
                return this.IsManualEntryField;
            }
            set {
                this.IsManualEntryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsProtected {
            get {
                return this.IsProtectedField;
            }
            set {
                this.IsProtectedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid LotId {
            get {
                return this.LotIdField;
            }
            set {
                this.LotIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] OverviewOrTireImage {
            get {
                return this.OverviewOrTireImageField;
            }
            set {
                this.OverviewOrTireImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PermitId {
            get {
                return this.PermitIdField;
            }
            set {
                this.PermitIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.PositionData PositionData {
            get {
                return this.PositionDataField;
            }
            set {
                this.PositionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid RuleId {
            get {
                return this.RuleIdField;
            }
            set {
                this.RuleIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StreetName {
            get {
                return this.StreetNameField;
            }
            set {
                this.StreetNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid UserId {
            get {
                return this.UserIdField;
            }
            set {
                this.UserIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LprUnitReadData", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class LprUnitReadData : Lantedor.QualaZo.Common.Services.GeneratedProxy52.ReadData {
        
        private string LprDeviceNameField;
        
        private string LprUnitSerialNumberField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LprDeviceName {
            get {
                return this.LprDeviceNameField;
            }
            set {
                this.LprDeviceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LprUnitSerialNumber {
            get {
                return this.LprUnitSerialNumberField;
            }
            set {
                this.LprUnitSerialNumberField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HitData", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class HitData : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AttributesXmlField;
        
        private string DisplayPlateNumberField;
        
        private System.Nullable<bool> HasValidWatermarkField;
        
        private System.Guid HitIdField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.HitType HitTypeField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.HitUserAction HitUserActionField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerReadData Read1Field;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerReadData Read2Field;
        
        private string RejectReasonField;
        
        private System.Guid RuleIdField;
        
        private System.DateTime TimestampUtcField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributesXml {
            get {
                return this.AttributesXmlField;
            }
            set {
                this.AttributesXmlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayPlateNumber {
            get {
                return this.DisplayPlateNumberField;
            }
            set {
                this.DisplayPlateNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> HasValidWatermark {
            get {
                return this.HasValidWatermarkField;
            }
            set {
                this.HasValidWatermarkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid HitId {
            get {
                return this.HitIdField;
            }
            set {
                this.HitIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.HitType HitType {
            get {
                return this.HitTypeField;
            }
            set {
                this.HitTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.HitUserAction HitUserAction {
            get {
                return this.HitUserActionField;
            }
            set {
                this.HitUserActionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerReadData Read1 {
            get {
                return this.Read1Field;
            }
            set {
                this.Read1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerReadData Read2 {
            get {
                return this.Read2Field;
            }
            set {
                this.Read2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RejectReason {
            get {
                return this.RejectReasonField;
            }
            set {
                this.RejectReasonField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid RuleId {
            get {
                return this.RuleIdField;
            }
            set {
                this.RuleIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime TimestampUtc {
            get {
                return this.TimestampUtcField;
            }
            set {
                this.TimestampUtcField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LprUnitInfo", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class LprUnitInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.LprUnitCapabilities CapabilitiesField;
        
        private bool ConnectedField;
        
        private string[] ContextCameraNamesField;
        
        private string FirmwareVersionField;
        
        private string FriendlyNameField;
        
        private string IPAddressField;
        
        private string[] LprCameraNamesField;
        
        private string MachineNameField;
        
        private System.Guid PlateReaderInstanceIdField;
        
        private string PlateReaderTimeZoneField;
        
        private string SerialNumberField;
        
        private string SoftwareVersionField;
        
        private int WcfServicePortField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.LprUnitCapabilities Capabilities {
            get {
                return this.CapabilitiesField;
            }
            set {
                this.CapabilitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Connected {
            get {
                return this.ConnectedField;
            }
            set {
                this.ConnectedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ContextCameraNames {
            get {
                return this.ContextCameraNamesField;
            }
            set {
                this.ContextCameraNamesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirmwareVersion {
            get {
                return this.FirmwareVersionField;
            }
            set {
                this.FirmwareVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FriendlyName {
            get {
                return this.FriendlyNameField;
            }
            set {
                this.FriendlyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IPAddress {
            get {
                return this.IPAddressField;
            }
            set {
                this.IPAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] LprCameraNames {
            get {
                return this.LprCameraNamesField;
            }
            set {
                this.LprCameraNamesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                this.MachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PlateReaderInstanceId {
            get {
                return this.PlateReaderInstanceIdField;
            }
            set {
                this.PlateReaderInstanceIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlateReaderTimeZone {
            get {
                return this.PlateReaderTimeZoneField;
            }
            set {
                this.PlateReaderTimeZoneField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string SerialNumber {
            get {
                return this.SerialNumberField;
            }
            set {
                this.SerialNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SoftwareVersion {
            get {
                return this.SoftwareVersionField;
            }
            set {
                this.SoftwareVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WcfServicePort {
            get {
                return this.WcfServicePortField;
            }
            set {
                this.WcfServicePortField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConnectionResult", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class ConnectionResult : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.SystemError ErrorField;
        
        private bool IsSuccessfulField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.SystemError Error {
            get {
                return this.ErrorField;
            }
            set {
                this.ErrorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IsSuccessful {
            get {
                return this.IsSuccessfulField;
            }
            set {
                this.IsSuccessfulField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SystemError", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class SystemError : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.ErrorType ErrorTypeField;
        
        private string ExceptionMessageField;
        
        private System.Guid GuidField;
        
        private System.Guid GuidParamField;
        
        private string[] ResourceArgumentsField;
        
        private int ResourceIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.ErrorType ErrorType {
            get {
                return this.ErrorTypeField;
            }
            set {
                this.ErrorTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExceptionMessage {
            get {
                return this.ExceptionMessageField;
            }
            set {
                this.ExceptionMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Guid {
            get {
                return this.GuidField;
            }
            set {
                this.GuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid GuidParam {
            get {
                return this.GuidParamField;
            }
            set {
                this.GuidParamField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ResourceArguments {
            get {
                return this.ResourceArgumentsField;
            }
            set {
                this.ResourceArgumentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ResourceId {
            get {
                return this.ResourceIdField;
            }
            set {
                this.ResourceIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Translation", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Interfaces.XmlBusinessObject.QualaZo")]
    public class Translation : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string m_fromField;
        
        private string m_toField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.TextParser OwnerField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string m_from {
            get {
                return this.m_fromField;
            }
            set {
                this.m_fromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string m_to {
            get {
                return this.m_toField;
            }
            set {
                this.m_toField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.TextParser Owner {
            get {
                return this.OwnerField;
            }
            set {
                this.OwnerField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PatrollerInfo", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class PatrollerInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string IPAddressField;
        
        private System.DateTime LastPatrollerNameUpdatedField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerLprUnitInfo[] LprUnitsField;
        
        private string MachineNameField;
        
        private System.Guid PatrollerIdField;
        
        private string PatrollerNameField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerSubtype PatrollerTypeField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy52.PrivacyDataSettings PrivacySettingsField;
        
        private string SoftwareVersionField;
        
        private string TimeZoneIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IPAddress {
            get {
                return this.IPAddressField;
            }
            set {
                this.IPAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastPatrollerNameUpdated {
            get {
                return this.LastPatrollerNameUpdatedField;
            }
            set {
                this.LastPatrollerNameUpdatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerLprUnitInfo[] LprUnits {
            get {
                return this.LprUnitsField;
            }
            set {
                this.LprUnitsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                this.MachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid PatrollerId {
            get {
                return this.PatrollerIdField;
            }
            set {
                this.PatrollerIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PatrollerName {
            get {
                return this.PatrollerNameField;
            }
            set {
                this.PatrollerNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.PatrollerSubtype PatrollerType {
            get {
                return this.PatrollerTypeField;
            }
            set {
                this.PatrollerTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.PrivacyDataSettings PrivacySettings {
            get {
                return this.PrivacySettingsField;
            }
            set {
                this.PrivacySettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SoftwareVersion {
            get {
                return this.SoftwareVersionField;
            }
            set {
                this.SoftwareVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimeZoneId {
            get {
                return this.TimeZoneIdField;
            }
            set {
                this.TimeZoneIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrivacyDataSettings", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Interfaces.XmlBusinessObject")]
    public class PrivacyDataSettings : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool ContextImageField;
        
        private bool LicensePlateImageField;
        
        private bool LicensePlateNumberField;
        
        private bool TireImageField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ContextImage {
            get {
                return this.ContextImageField;
            }
            set {
                this.ContextImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LicensePlateImage {
            get {
                return this.LicensePlateImageField;
            }
            set {
                this.LicensePlateImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LicensePlateNumber {
            get {
                return this.LicensePlateNumberField;
            }
            set {
                this.LicensePlateNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TireImage {
            get {
                return this.TireImageField;
            }
            set {
                this.TireImageField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PatrollerLprUnitInfo", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class PatrollerLprUnitInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string FirmawareVersionField;
        
        private System.Collections.Generic.Dictionary<string, Lantedor.QualaZo.Common.Services.GeneratedProxy52.CameraOrientationType> LprCamerasOrientationsField;
        
        private string SoftwareVersionField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirmawareVersion {
            get {
                return this.FirmawareVersionField;
            }
            set {
                this.FirmawareVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, Lantedor.QualaZo.Common.Services.GeneratedProxy52.CameraOrientationType> LprCamerasOrientations {
            get {
                return this.LprCamerasOrientationsField;
            }
            set {
                this.LprCamerasOrientationsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SoftwareVersion {
            get {
                return this.SoftwareVersionField;
            }
            set {
                this.SoftwareVersionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PositionData", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class PositionData : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private double HeadingField;
        
        private System.Guid PositionIdField;
        
        private double SpeedField;
        
        private System.DateTime TimestampUtcField;
        
        private double XField;
        
        private double YField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Heading {
            get {
                return this.HeadingField;
            }
            set {
                this.HeadingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PositionId {
            get {
                return this.PositionIdField;
            }
            set {
                this.PositionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Speed {
            get {
                return this.SpeedField;
            }
            set {
                this.SpeedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime TimestampUtc {
            get {
                return this.TimestampUtcField;
            }
            set {
                this.TimestampUtcField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double X {
            get {
                return this.XField;
            }
            set {
                this.XField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Y {
            get {
                return this.YField;
            }
            set {
                this.YField = value;
            }
        }
    }
}
