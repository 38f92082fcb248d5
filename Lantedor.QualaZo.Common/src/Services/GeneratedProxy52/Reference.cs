namespace Lantedor.QualaZo.Common.Services.GeneratedProxy52 {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDataRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    public class GetDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public DataType DataType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public bool ExpeditiveOnly;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=2)]
        public bool FirstGetSinceLogon;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=3)]
        public string HotlistHash;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=4)]
        public System.Guid HotlistId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=5)]
        public System.Guid SenderId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=6)]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.TextParser TextParser;
        
        public GetDataRequest() {
        }
        
        public GetDataRequest(DataType DataType, bool ExpeditiveOnly, bool FirstGetSinceLogon, string HotlistHash, System.Guid HotlistId, System.Guid SenderId, Lantedor.QualaZo.Common.Services.GeneratedProxy52.TextParser TextParser) {
            this.DataType = DataType;
            this.ExpeditiveOnly = ExpeditiveOnly;
            this.FirstGetSinceLogon = FirstGetSinceLogon;
            this.HotlistHash = HotlistHash;
            this.HotlistId = HotlistId;
            this.SenderId = SenderId;
            this.TextParser = TextParser;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeltaRequest", WrapperNamespace="http://lantedor.com/", IsWrapped=true)]
    public class GetDeltaRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=0)]
        public string FileHash;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=1)]
        public System.Guid Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://lantedor.com/", Order=2)]
        public Lantedor.QualaZo.Common.Services.GeneratedProxy52.TextParser TextParser;
        
        public GetDeltaRequest() {
        }
        
        public GetDeltaRequest(string FileHash, System.Guid Id, Lantedor.QualaZo.Common.Services.GeneratedProxy52.TextParser TextParser) {
            this.FileHash = FileHash;
            this.Id = Id;
            this.TextParser = TextParser;
        }
    }
}
