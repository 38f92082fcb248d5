using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Entities;
using System.Drawing;

namespace Lantedor.QualaZo.Common.Imaging
{
    [Obfuscation(Exclude = true)]
    public enum CameraPurposeType
    {
        Lpr,
        Tire,
        Context,
        ContextLpr
    }

    /// <summary>
    /// Interface for storing and managing the camera images of each camera of each Plate Reader
    /// </summary>
    public interface ICameraImageProvider
    {
        /// <summary>
        /// Holds each plate reader added through AddPlateReaderInfo; cameras are looked up by plate
        /// reader name and camera name.
        /// </summary>
        IEnumerable<PlateReaderInfo> PlateReaderInfos { get; }
        void AddPlateReaderInfo(PlateReaderInfo plateReaderInfo);

        /// <summary>
        /// Gets or sets a value indicating whether the LPR is paused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the LPR is paused; otherwise, <c>false</c>.
        /// </value>
        bool IsLprPaused { get; set; }
        /// <summary>
        /// This controls the offset used to determine location of a plate in the queue.
        /// If the unit is in "Left/Right" mode we use 2 images to determine the location of plates.
        /// </summary>
        bool IsLeftRightMode { get; }

        /// <summary>
        /// True while reads are suspended; it is changed through SetIsReadsSuspendedAsync, which
        /// can raise SuspendReadsChanged.
        /// </summary>
        bool IsReadsSuspended { get; }

        /// <summary>
        /// Names of cameras currently offline; GetDisconnectedCamerasCount gives a count of
        /// disconnected cameras.
        /// </summary>
        List<string> OfflineCameras { get; }

       
        bool GetCameraEnabled(string pPlateReaderName, string pCameraName);
        bool IsCameraActive(string plateReaderName, string cameraName);

        /// <summary>
        /// Enables or disables an LPR camera.
        /// </summary>
        /// <param name="plateReaderName">Name of the Plate Reader.</param>
        /// <param name="cameraName">Name of the camera.</param>
        /// <param name="enabled">if set to <c>true</c> the LPR camera is enabled.</param>
        void SetCameraActive(string plateReaderName, string cameraName, bool enabled);

        /// <summary>
        /// Returns the CameraImage from the plate reader with the name specified.
        /// If unsuccessful returns null.
        /// </summary>
        /// <param name="plateReaderName">Name of the plate reader.</param>
        /// <param name="cameraName">Name of the camera.</param>
        /// <returns></returns>
        CameraImage GetCameraImage(string plateReaderName, string cameraName);
        /// <summary>
        /// Same lookup as the overload above, with the image bounded by maxSize.
        /// </summary>
        CameraImage GetCameraImage(string plateReaderName, string cameraName, Size maxSize);
        
        /// <summary>
        /// Check this before calling GetCameraExposure or SetCameraExposure on a camera.
        /// </summary>
        bool IsCameraExposureSupported(string plateReaderName, string cameraName);
        int GetCameraExposure(string plateReaderName, string cameraName);
        void SetCameraExposure(string plateReaderName, string cameraName, int exposure);

        Task SetIsReadsSuspendedAsync(bool isReadsSuspended);

        bool GetAutoExposure(string plateReaderName);
        void SetAutoExposure(string plateReaderName, bool enabled);

        void SynchronizeSharpClock();

        event EventHandler SuspendReadsChanged;

        void ConnectToPlateReader(String host);

        int GetDisconnectedCamerasCount();
        double[] GetCameraExposures(string plateReaderName, string cameraName);
    }
}
