namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF
{
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using Lantedor.QualaZo.Common.Services.GeneratedProxy52;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://platereader.example/Patroller201309", ConfigurationName="Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF.PlateReaderService", CallbackContract=typeof(PlateReaderServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface PlateReaderService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/Initialize", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/InitializeResponse")]
        void Initialize();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetFirmwareVersion", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetFirmwareVersionResponse")]
        string GetFirmwareVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetComponentFirmwareVersions", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetComponentFirmwareVersionsResponse")]
        ComponentFirmwareVersion[] GetComponentFirmwareVersions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetSoftwareVersion", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetSoftwareVersionResponse")]
        string GetSoftwareVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetSerialNumber", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetSerialNumberResponse")]
        string GetSerialNumber();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetLoadedExtension", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetLoadedExtensionResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ComponentFirmwareVersion[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ComponentFirmwareVersion))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LprAssociatedType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PixelAverageType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RateType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderClient))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderClient[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceRawImage))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceRawImage.ColourFormatType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ImageResizeParameters))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceCameraInfo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CameraPurposeType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceLicensePlate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceRawImageCollection))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CameraOrientationType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ApplicationType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderWatchItems))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, PlateReaderServiceCameraInfo>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(double[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Size))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Hello))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Extension))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Extension[]))]
        object GetLoadedExtension();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetConnected", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetConnectedResponse")]
        bool GetConnected();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/TestConnection", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/TestConnectionResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ComponentFirmwareVersion[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ComponentFirmwareVersion))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(LprAssociatedType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PixelAverageType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RateType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderClient))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderClient[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceRawImage))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceRawImage.ColourFormatType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ImageResizeParameters))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceCameraInfo))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CameraPurposeType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceLicensePlate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderServiceRawImageCollection))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(CameraOrientationType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ApplicationType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(PlateReaderWatchItems))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, PlateReaderServiceCameraInfo>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(double[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Size))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Hello))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Extension))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Extension[]))]
        void TestConnection(object state);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/ExistsClient", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/ExistsClientResponse")]
        bool ExistsClient(string clientName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/SaveFile", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/SaveFileResponse")]
        void SaveFile(string path, string contents);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/ReadAllText", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/ReadAllTextResponse")]
        string ReadAllText(string path);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/SetShutterSpeed", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/SetShutterSpeedResponse")]
        void SetShutterSpeed(int shutterSpeed);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/SetShutterSpeedToAuto", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/SetShutterSpeedToAutoResponse")]
        void SetShutterSpeedToAuto();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/AddClient", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/AddClientResponse")]
        void AddClient(PlateReaderClient client);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/RemoveClient", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/RemoveClientResponse")]
        void RemoveClient(string clientName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetClients", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetClientsResponse")]
        PlateReaderClient[] GetClients();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetMachineName", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetMachineNameResponse")]
        string GetMachineName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetNewLastImage2", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetNewLastImage2Response")]
        PlateReaderServiceRawImage GetNewLastImage2(string cameraName, System.DateTime timestamp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetLastImage", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetLastImageResponse")]
        PlateReaderServiceRawImage GetLastImage(string cameraName, bool getLpr);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetLastImageAndResize2", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetLastImageAndResize2Response")]
        PlateReaderServiceRawImage GetLastImageAndResize2(string cameraName, ImageResizeParameters resizeParams, bool getLpr);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetNewLastImage", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetNewLastImageResponse")]
        bool GetNewLastImage(string cameraName, ref PlateReaderServiceRawImage image, System.DateTime timestamp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetLastImageAndResize", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetLastImageAndResizeResponse")]
        void GetLastImageAndResize(string cameraName, ref PlateReaderServiceRawImage image, bool resize, bool getLpr);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetNextWheelImage", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetNextWheelImageResponse")]
        PlateReaderServiceRawImage GetNextWheelImage(string cameraName, ref int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/ExistsMoreRecentImage", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/ExistsMoreRecentImageResponse")]
        bool ExistsMoreRecentImage(string cameraName, System.DateTime timestamp);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://platereader.example/Patroller201309/PlateReaderService/StartGrabbingTireImages")]
        void StartGrabbingTireImages(string cameraName, System.DateTime timestamp, int interval);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://platereader.example/Patroller201309/PlateReaderService/StopGrabbingTireImages")]
        void StopGrabbingTireImages();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetLprPaused", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetLprPausedResponse")]
        bool GetLprPaused();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/SetLprPaused", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/SetLprPausedResponse")]
        void SetLprPaused(bool enabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetCameraEnabled", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetCameraEnabledResponse")]
        bool GetCameraEnabled(string cameraName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/SetCameraEnabled", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/SetCameraEnabledResponse")]
        void SetCameraEnabled(string cameraName, bool enabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetCamerasFromName", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetCamerasFromNameResponse")]
        System.Collections.Generic.Dictionary<string, PlateReaderServiceCameraInfo> GetCamerasFromName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetCameraInfo", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetCameraInfoResponse")]
        PlateReaderServiceCameraInfo GetCameraInfo(string cameraName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetCameraNames", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetCameraNamesResponse")]
        string[] GetCameraNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetLprCameraNames", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetLprCameraNamesResponse")]
        string[] GetLprCameraNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetContextCameraNames", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetContextCameraNamesResponse")]
        string[] GetContextCameraNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetTireCameraNames", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetTireCameraNamesResponse")]
        string[] GetTireCameraNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetUseAutoExposure", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetUseAutoExposureResponse")]
        bool GetUseAutoExposure();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/SetUseAutoExposure", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/SetUseAutoExposureResponse")]
        void SetUseAutoExposure(bool enabled);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetExposure", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetExposureResponse")]
        int GetExposure(string cameraName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/SetExposure", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/SetExposureResponse")]
        bool SetExposure(string cameraName, int exposure);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/SetGain", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/SetGainResponse")]
        void SetGain(string cameraName, double gain);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetGain", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetGainResponse")]
        double GetGain(string cameraName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetCameraOrientation", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetCameraOrientationResponse")]
        CameraOrientationType GetCameraOrientation(string clientName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetCameraInfos", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetCameraInfosResponse")]
        System.Collections.Generic.Dictionary<string, PlateReaderServiceCameraInfo> GetCameraInfos(bool lprOnly);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetAssociatedCameraName", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetAssociatedCameraNameResponse")]
        string GetAssociatedCameraName(string lprCameraName, LprAssociatedType lprAssociated);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/StartDateTimeSynchronization", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/StartDateTimeSynchronizationResponse")]
        void StartDateTimeSynchronization();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetLastPlate", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetLastPlateResponse")]
        PlateReaderServiceLicensePlate GetLastPlate(string cameraName);

        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetRate", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetRateResponse")]
        double GetRate(string cameraName, RateType rate);

        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/GetPixelAverage", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/GetPixelAverageResponse")]
        double GetPixelAverage(string cameraName, PixelAverageType pixelAverage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/StartRecording", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/StartRecordingResponse")]
        bool StartRecording(string cameraName, string movieName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/EndRecording", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/EndRecordingResponse")]
        bool EndRecording(string cameraName);

        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/StartSavingPlateInfo", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/StartSavingPlateInfoResponse")]
        bool StartSavingPlateInfo(string cameraName, string folderName);

        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/EndSavingPlateInfo", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/EndSavingPlateInfoResponse")]
        bool EndSavingPlateInfo(string cameraName);
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface PlateReaderServiceCallback
    {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://platereader.example/Patroller201309/PlateReaderService/OnBestPlateChanged")]
        void OnBestPlateChanged(PlateReaderServiceLicensePlate plate);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://platereader.example/Patroller201309/PlateReaderService/OnNavigationStateChanged")]
        void OnNavigationStateChanged(bool state);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://platereader.example/Patroller201309/PlateReaderService/KeepAlive")]
        void KeepAlive();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://platereader.example/Patroller201309/PlateReaderService/OnNewTireImageReceived")]
        void OnNewTireImageReceived(A plate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/Patroller201309/PlateReaderService/IsTireImageNeeded", ReplyAction="http://platereader.example/Patroller201309/PlateReaderService/IsTireImageNeededResponse")]
        bool IsTireImageNeeded(System.DateTime imageTime);
    }
    
    public interface PlateReaderServiceExtended : PlateReaderService, System.IDisposable
    {

        event System.EventHandler<ClientAddedEventArgs> ClientAdded;

        event System.EventHandler<ClientRemovedEventArgs> ClientRemoved;

        event System.EventHandler<global::QualaZo.Common.Objects.PlateReader.Service.Interface.LicensePlateReaderServiceChangedEventArgs> BestPlateServiceChanged;

        event System.EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        global::QualaZo.Common.Objects.PlateReader.Service.Interface.ConnectionState GetConnectedState();
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://platereader.example/SecurityCenter201309", ConfigurationName="Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF.PlateReaderWCFService")]
    public interface PlateReaderWCFService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/ConnectToExternalSystem", ReplyAction="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/ConnectToExternalSystemResponse")]
        bool ConnectToExternalSystem(string externalSystemIPAddress, int wcfPort, bool connect);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/WatchCamera", ReplyAction="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/WatchCameraResponse")]
        void WatchCamera(string gatewayIPAddress, string cameraName, bool watch);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/WatchItem", ReplyAction="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/WatchItemResponse")]
        void WatchItem(string gatewayIPAddress, PlateReaderWatchItems item, bool watch);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/SetCoords", ReplyAction="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/SetCoordsResponse")]
        void SetCoords(double longitude, double latitude);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/SynchronizeDateTime", ReplyAction="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/SynchronizeDateTimeResponse")]
        System.DateTime SynchronizeDateTime(double ms);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/RebootUnit", ReplyAction="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/RebootUnitResponse")]
        void RebootUnit();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/GetPlateReaderInstanceId", ReplyAction="http://platereader.example/SecurityCenter201309/PlateReaderWCFService/GetPlateReaderInstanceIdResponse")]
        System.Guid GetPlateReaderInstanceId();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlateReaderWatchItems", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.LicensePlateManagement.Sharp.Common.Obj" +
        "ects")]
    public enum PlateReaderWatchItems
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlateEvent = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContextImageWithPlateEvent = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlateImageWithPlateEvent = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RateType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Servic" +
        "e.Interface")]
    public enum RateType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Attempted = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Frame = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Read = 2,
    }
}

namespace Lantedor.QualaZo.Common.Services.GeneratedProxy52
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CameraOrientationType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Utilities.EnumUtility")]
    public enum CameraOrientationType
    {
        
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
    public enum DataType
    {
        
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
    public enum ErrorType
    {
        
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
    public enum FailureReason
    {
        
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
    public enum HitType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hotlist = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Overtime = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Permit = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SharedPermit = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HitUserAction", Namespace="http://schemas.datacontract.org/2004/07/Lantedor.Synergis.Common.Enumerations")]
    public enum HitUserAction
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEnforced = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Accepted = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rejected = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enforced = 4,
    }
}
