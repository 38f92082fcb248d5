/*
 * Data contracts of the 6.x LPM service contract.
 * No service description was at hand, so these contracts are written by hand from what the
 * clients, the LpmServicesHelpers, the adapters and the other parts read and write, in the form
 * svcutil gives the contracts beside them.
 */
namespace Lantedor.QualaZo.Common.Services.GeneratedProxy {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReadData", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerReadData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Lantedor.QualaZo.Common.Services.GeneratedProxy.LprUnitReadData))]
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
    public class PatrollerReadData : Lantedor.QualaZo.Common.Services.GeneratedProxy.ReadData {
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.CameraOrientationType CameraOrientationField;
        
        private int CivicNumberField;
        
        private bool IsManualEntryField;
        
        private bool IsProtectedField;
        
        private System.Guid LotIdField;
        
        private byte[] OverviewOrTireImageField;
        
        private System.Guid PermitIdField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.PositionData PositionDataField;
        
        private System.Guid RuleIdField;
        
        private string StreetNameField;
        
        private System.Guid UserIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.CameraOrientationType CameraOrientation {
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
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.PositionData PositionData {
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
    public class LprUnitReadData : Lantedor.QualaZo.Common.Services.GeneratedProxy.ReadData {
        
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
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.HitType HitTypeField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.HitUserAction HitUserActionField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerReadData Read1Field;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerReadData Read2Field;
        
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
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.HitType HitType {
            get {
                return this.HitTypeField;
            }
            set {
                this.HitTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.HitUserAction HitUserAction {
            get {
                return this.HitUserActionField;
            }
            set {
                this.HitUserActionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerReadData Read1 {
            get {
                return this.Read1Field;
            }
            set {
                this.Read1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerReadData Read2 {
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
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.LprUnitCapabilities CapabilitiesField;
        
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
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.LprUnitCapabilities Capabilities {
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
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.SystemError ErrorField;
        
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
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.SystemError Error {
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
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.ErrorType ErrorTypeField;
        
        private System.Exception ExceptionField;
        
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
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.ErrorType ErrorType {
            get {
                return this.ErrorTypeField;
            }
            set {
                this.ErrorTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Exception Exception {
            get {
                return this.ExceptionField;
            }
            set {
                this.ExceptionField = value;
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
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.TextParser OwnerField;
        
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
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.TextParser Owner {
            get {
                return this.OwnerField;
            }
            set {
                this.OwnerField = value;
            }
        }
        
        /// <summary>
        /// Copies the translation; AttributeHelper.Clone clones an attribute's translations with it.
        /// </summary>
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.Translation Clone() {
            return new Lantedor.QualaZo.Common.Services.GeneratedProxy.Translation() {
                ExtensionData = this.ExtensionData,
                Owner = this.Owner,
                m_from = this.m_from,
                m_to = this.m_to
            };
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserInfo", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    public class UserInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string firstNameField;
        
        private System.Guid idField;
        
        private bool isActifField;
        
        private string lastNameField;
        
        private string loginNameField;
        
        private bool needChangePasswordField;
        
        private string passwordField;
        
        private System.DateTime passwordExpirationDateField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsActif {
            get {
                return this.isActifField;
            }
            set {
                this.isActifField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string LoginName {
            get {
                return this.loginNameField;
            }
            set {
                this.loginNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool NeedChangePassword {
            get {
                return this.needChangePasswordField;
            }
            set {
                this.needChangePasswordField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime PasswordExpirationDate {
            get {
                return this.passwordExpirationDateField;
            }
            set {
                this.passwordExpirationDateField = value;
            }
        }

        public UserInfo() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TextParser", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Interfaces.Xml" +
        "BusinessObject.QualaZo")]
    public class TextParser : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string attributeDelimiterField;
        
        private Attribute[] attributesField;
        
        private string[] commentsFilterField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Name="<AttributeDelimiter>k__BackingField", IsRequired=true)]
        public string AttributeDelimiterk__BackingField {
            get {
                return this.attributeDelimiterField;
            }
            set {
                this.attributeDelimiterField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Name="<Attributes>k__BackingField", IsRequired=true)]
        public Attribute[] Attributesk__BackingField {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Name="<CommentsFilter>k__BackingField", IsRequired=true)]
        public string[] CommentsFilterk__BackingField {
            get {
                return this.commentsFilterField;
            }
            set {
                this.commentsFilterField = value;
            }
        }

        public TextParser() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Attribute", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Interfaces.Xml" +
        "BusinessObject.QualaZo")]
    public class Attribute : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string dateFormatField;
        
        private string defaultValueField;
        
        private bool isMandatoryField;
        
        private string keyField;
        
        private uint lengthField;
        
        private uint startField;
        
        private Translation[] translationsField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DateFormat {
            get {
                return this.dateFormatField;
            }
            set {
                this.dateFormatField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultValue {
            get {
                return this.defaultValueField;
            }
            set {
                this.defaultValueField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMandatory {
            get {
                return this.isMandatoryField;
            }
            set {
                this.isMandatoryField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint Start {
            get {
                return this.startField;
            }
            set {
                this.startField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Translation[] Translations {
            get {
                return this.translationsField;
            }
            set {
                this.translationsField = value;
            }
        }

        public Attribute() {
        }
    }
}
