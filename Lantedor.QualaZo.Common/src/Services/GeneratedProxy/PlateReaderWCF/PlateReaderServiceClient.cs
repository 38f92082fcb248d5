namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PlateReaderServiceClient : System.ServiceModel.DuplexClientBase<PlateReaderService>, PlateReaderService
    {
        
        public PlateReaderServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance)
        {
        }
        
        public PlateReaderServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName)
        {
        }
        
        public PlateReaderServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }
        
        public PlateReaderServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress)
        {
        }
        
        public PlateReaderServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress)
        {
        }
        
        public void Initialize()
        {
            base.Channel.Initialize();
        }
        
        public string GetFirmwareVersion()
        {
            return base.Channel.GetFirmwareVersion();
        }
        
        public ComponentFirmwareVersion[] GetComponentFirmwareVersions()
        {
            return base.Channel.GetComponentFirmwareVersions();
        }
        
        public string GetSoftwareVersion()
        {
            return base.Channel.GetSoftwareVersion();
        }
        
        public string GetSerialNumber()
        {
            return base.Channel.GetSerialNumber();
        }
        
        public object GetLoadedExtension()
        {
            return base.Channel.GetLoadedExtension();
        }
        
        public bool GetConnected()
        {
            return base.Channel.GetConnected();
        }
        
        public void TestConnection(object state)
        {
            base.Channel.TestConnection(state);
        }
        
        public bool ExistsClient(string clientName)
        {
            return base.Channel.ExistsClient(clientName);
        }
        
        public void SaveFile(string path, string contents)
        {
            base.Channel.SaveFile(path, contents);
        }
        
        public string ReadAllText(string path)
        {
            return base.Channel.ReadAllText(path);
        }
        
        public void SetShutterSpeed(int shutterSpeed)
        {
            base.Channel.SetShutterSpeed(shutterSpeed);
        }
        
        public void SetShutterSpeedToAuto()
        {
            base.Channel.SetShutterSpeedToAuto();
        }
        
        public void AddClient(PlateReaderClient client)
        {
            base.Channel.AddClient(client);
        }
        
        public void RemoveClient(string clientName)
        {
            base.Channel.RemoveClient(clientName);
        }
        
        public PlateReaderClient[] GetClients()
        {
            return base.Channel.GetClients();
        }
        
        public string GetMachineName()
        {
            return base.Channel.GetMachineName();
        }
        
        public PlateReaderServiceRawImage GetNewLastImage2(string cameraName, System.DateTime timestamp)
        {
            return base.Channel.GetNewLastImage2(cameraName, timestamp);
        }
        
        public PlateReaderServiceRawImage GetLastImage(string cameraName, bool getLpr)
        {
            return base.Channel.GetLastImage(cameraName, getLpr);
        }
        
        public PlateReaderServiceRawImage GetLastImageAndResize2(string cameraName, ImageResizeParameters resizeParams, bool getLpr)
        {
            return base.Channel.GetLastImageAndResize2(cameraName, resizeParams, getLpr);
        }
        
        public bool GetNewLastImage(string cameraName, ref PlateReaderServiceRawImage image, System.DateTime timestamp)
        {
            return base.Channel.GetNewLastImage(cameraName, ref image, timestamp);
        }
        
        public void GetLastImageAndResize(string cameraName, ref PlateReaderServiceRawImage image, bool resize, bool getLpr)
        {
            base.Channel.GetLastImageAndResize(cameraName, ref image, resize, getLpr);
        }
        
        public PlateReaderServiceRawImage GetNextWheelImage(string cameraName, ref int index)
        {
            return base.Channel.GetNextWheelImage(cameraName, ref index);
        }
        
        public bool ExistsMoreRecentImage(string cameraName, System.DateTime timestamp)
        {
            return base.Channel.ExistsMoreRecentImage(cameraName, timestamp);
        }
        
        public void StartGrabbingTireImages(string cameraName, System.DateTime timestamp, int interval)
        {
            base.Channel.StartGrabbingTireImages(cameraName, timestamp, interval);
        }
        
        public void StopGrabbingTireImages()
        {
            base.Channel.StopGrabbingTireImages();
        }
        
        public bool GetLprPaused()
        {
            return base.Channel.GetLprPaused();
        }
        
        public void SetLprPaused(bool enabled)
        {
            base.Channel.SetLprPaused(enabled);
        }
        
        public bool GetCameraEnabled(string cameraName)
        {
            return base.Channel.GetCameraEnabled(cameraName);
        }
        
        public void SetCameraEnabled(string cameraName, bool enabled)
        {
            base.Channel.SetCameraEnabled(cameraName, enabled);
        }
        
        public System.Collections.Generic.Dictionary<string, PlateReaderServiceCameraInfo> GetCamerasFromName()
        {
            return base.Channel.GetCamerasFromName();
        }
        
        public PlateReaderServiceCameraInfo GetCameraInfo(string cameraName)
        {
            return base.Channel.GetCameraInfo(cameraName);
        }
        
        public string[] GetCameraNames()
        {
            return base.Channel.GetCameraNames();
        }
        
        public string[] GetLprCameraNames()
        {
            return base.Channel.GetLprCameraNames();
        }
        
        public string[] GetContextCameraNames()
        {
            return base.Channel.GetContextCameraNames();
        }
        
        public string[] GetTireCameraNames()
        {
            return base.Channel.GetTireCameraNames();
        }
        
        public bool GetUseAutoExposure()
        {
            return base.Channel.GetUseAutoExposure();
        }
        
        public void SetUseAutoExposure(bool enabled)
        {
            base.Channel.SetUseAutoExposure(enabled);
        }
        
        public int GetExposure(string cameraName)
        {
            return base.Channel.GetExposure(cameraName);
        }
        
        public bool SetExposure(string cameraName, int exposure)
        {
            return base.Channel.SetExposure(cameraName, exposure);
        }
        
        public void SetGain(string cameraName, double gain)
        {
            base.Channel.SetGain(cameraName, gain);
        }
        
        public double GetGain(string cameraName)
        {
            return base.Channel.GetGain(cameraName);
        }
        
        public CameraOrientationType GetCameraOrientation(string clientName)
        {
            return base.Channel.GetCameraOrientation(clientName);
        }
        
        public System.Collections.Generic.Dictionary<string, PlateReaderServiceCameraInfo> GetCameraInfos(bool lprOnly)
        {
            return base.Channel.GetCameraInfos(lprOnly);
        }
        
        public string GetAssociatedCameraName(string lprCameraName, LprAssociatedType lprAssociated)
        {
            return base.Channel.GetAssociatedCameraName(lprCameraName, lprAssociated);
        }
        
        public void StartDateTimeSynchronization()
        {
            base.Channel.StartDateTimeSynchronization();
        }
        
        public PlateReaderServiceLicensePlate GetLastPlate(string cameraName)
        {
            return base.Channel.GetLastPlate(cameraName);
        }
        
        public double GetRate(string cameraName, RateType rate)
        {
            return base.Channel.GetRate(cameraName, rate);
        }
        
        public double GetPixelAverage(string cameraName, PixelAverageType pixelAverage)
        {
            return base.Channel.GetPixelAverage(cameraName, pixelAverage);
        }
        
        public bool StartRecording(string cameraName, string movieName)
        {
            return base.Channel.StartRecording(cameraName, movieName);
        }
        
        public bool EndRecording(string cameraName)
        {
            return base.Channel.EndRecording(cameraName);
        }
        
        public bool StartSavingPlateInfo(string cameraName, string folderName)
        {
            return base.Channel.StartSavingPlateInfo(cameraName, folderName);
        }
        
        public bool EndSavingPlateInfo(string cameraName)
        {
            return base.Channel.EndSavingPlateInfo(cameraName);
        }
    }
}
