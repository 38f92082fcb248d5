/*
 * Data contracts of the plate-reader service that the files beside this one name and no file held.
 * No service description was at hand, so they are written by hand from their use: A is the tire
 * image the callback receives (015 reads AMember as the JPEG data, B the grab time, C gray or
 * colour, D compressed, E, F, G width, height and stride, H the GNSS coordinates); Size is the
 * largest image size asked of GetLastImageAndResize2; Hello and Extension are only listed as known
 * types, so they carry nothing but what the service sends (ExtensionData);
 * PlateReaderServiceRawImageCollection, also a known type, is a list of the service's raw images.
 */
namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="A", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service.Interface")]
    public class A : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private byte[] AMemberField;
        
        private System.DateTime BField;
        
        private bool CField;
        
        private bool DField;
        
        private int EField;
        
        private int FField;
        
        private int GField;
        
        private string HField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="A")]
        public byte[] AMember {
            get {
                return this.AMemberField;
            }
            set {
                this.AMemberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime B {
            get {
                return this.BField;
            }
            set {
                this.BField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool C {
            get {
                return this.CField;
            }
            set {
                this.CField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool D {
            get {
                return this.DField;
            }
            set {
                this.DField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int E {
            get {
                return this.EField;
            }
            set {
                this.EField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int F {
            get {
                return this.FField;
            }
            set {
                this.FField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int G {
            get {
                return this.GField;
            }
            set {
                this.GField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string H {
            get {
                return this.HField;
            }
            set {
                this.HField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Size", Namespace="http://schemas.datacontract.org/2004/07/System.Drawing")]
    public class Size : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int HeightField;
        
        private int WidthField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Height {
            get {
                return this.HeightField;
            }
            set {
                this.HeightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Width {
            get {
                return this.WidthField;
            }
            set {
                this.WidthField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Hello", Namespace="http://www.lantedor.com/QualaZo")]
    public class Hello : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Extension", Namespace="http://www.lantedor.com/QualaZo")]
    public class Extension : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="PlateReaderServiceRawImageCollection", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service.Interface", ItemName="PlateReaderServiceRawImage")]
    public class PlateReaderServiceRawImageCollection : System.Collections.Generic.List<PlateReaderServiceRawImage> {
    }
}
