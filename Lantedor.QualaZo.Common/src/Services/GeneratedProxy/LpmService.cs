namespace Lantedor.QualaZo.Common.Services.GeneratedProxy {
    [System.Runtime.Serialization.DataContractAttribute(Name="PatrollerInfo", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.LpmService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class PatrollerInfo : object, System.Runtime.Serialization.IExtensibleDataObject, Lantedor.QualaZo.Common.Threading.IAsyncObj {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string IPAddressField;
        
        private System.DateTime LastPatrollerNameUpdatedField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerLprUnitInfo[] LprUnitsField;
        
        private string MachineNameField;
        
        private System.Guid PatrollerIdField;
        
        private string PatrollerNameField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerSubtype PatrollerTypeField;
        
        private Lantedor.QualaZo.Common.Services.GeneratedProxy.PrivacyDataSettings PrivacySettingsField;
        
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
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerLprUnitInfo[] LprUnits {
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
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerSubtype PatrollerType {
            get {
                return this.PatrollerTypeField;
            }
            set {
                this.PatrollerTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy.PrivacyDataSettings PrivacySettings {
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
        
        public string Identifier {
            get {
                return this.PatrollerName;
            }
        }
        
        /// <summary>
        /// IAsyncObj Implementation
        /// </summary>
        public Lantedor.QualaZo.Common.Threading.AsyncType AsyncID {
            get {
                return Lantedor.QualaZo.Common.Threading.AsyncType.AsyncUnitCamerasSourceInfoContract;
            }
        }
        
        public override string ToString() {
            return string.Format("{0} -> {1} ({2}) {3} - {4}", this.PatrollerName, this.MachineName, this.IPAddress, this.PatrollerId, this.PatrollerType);
        }
        
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrivacyDataSettings", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Interfaces.Xml" +
        "BusinessObject")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class PatrollerLprUnitInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string FirmawareVersionField;
        
        private System.Collections.Generic.Dictionary<string, Lantedor.QualaZo.Common.Services.GeneratedProxy.CameraOrientationType> LprCamerasOrientationsField;
        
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
        public System.Collections.Generic.Dictionary<string, Lantedor.QualaZo.Common.Services.GeneratedProxy.CameraOrientationType> LprCamerasOrientations {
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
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
