namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CameraPurposeType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service" +
        ".Interface")]
    public enum CameraPurposeType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lpr = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tire = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Context = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContextLpr = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LprAssociatedType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader" +
        ".Service.Interface")]
    public enum LprAssociatedType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Context = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tire = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PixelAverageType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.Pla" +
        "teReader.Service.Interface")]
    public enum PixelAverageType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Image = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Plate = 1,
    }
}
namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ApplicationType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Utilities")]
    public enum ApplicationType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mobile = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackOffice = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlateReader = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gateway = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IMMViewer = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdaterService = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Patroller = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ALPRPlugin = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AutoDB = 8,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://qualazo.com/Patroller201309", ConfigurationName="Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF.CalibrationService")]
    public interface CalibrationService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://qualazo.com/Patroller201309/CalibrationService/SetCalibrationData", ReplyAction="http://qualazo.com/Patroller201309/CalibrationService/SetCalibrationDataResponse")]
        void SetCalibrationData(byte[] data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://qualazo.com/Patroller201309/CalibrationService/SetSerialNumberAndCalibrationData", ReplyAction="http://qualazo.com/Patroller201309/CalibrationService/SetSerialNumberAndCalibrationDataRe" +
            "sponse")]
        void SetSerialNumberAndCalibrationData(int cameraIndex, string serialNumber, byte[] data);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CameraOrientationType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Utilities.EnumUtility")]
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.lantedor.com/QualaZo", ConfigurationName="Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF.ConfigurationService")]
    public interface ConfigurationService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/ConfigurationService/SayHello", ReplyAction="http://www.lantedor.com/QualaZo/ConfigurationService/SayHelloResponse")]
        Hello SayHello();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.lantedor.com/QualaZo/ConfigurationService/LoadExtension", ReplyAction="http://www.lantedor.com/QualaZo/ConfigurationService/LoadExtensionResponse")]
        bool LoadExtension(string name, string version);
    }
}
