using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.Common.Interfaces;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Interface of the camera manager.
    /// </summary>
    public interface IExternalCameraManager : IDisposable
    {
        /// <summary>
        /// Shared property to know if all cameras are available.
        /// </summary>
        INotifiableProperty<bool> CameraConnected { get; }

        /// <summary>
        /// Gets the number of camera related to the camera manager.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Add a camera to the manager pool.
        /// </summary>
        /// <param name="cameraName">Name of the camera.</param>
        /// <param name="camera">Camera object to add to the pool.</param>
        void AddCamera(string cameraName, ICameraCapture camera);

        /// <summary>
        /// Returns the context images selected by the given parameters from the cameras in the
        /// pool; cameras added through AddCamera are the only sources.
        /// </summary>
        List<RawImage> GetReadImages(ReadImageParameters parameters);

        /// <summary>
        /// Apply new settings to all available cameras.
        /// </summary>
        /// <param name="resolution">Camera resolution to send to AuxCam.</param>
        /// <param name="imageQuality">Camera quality to send to AuxCam in percent (0 to 120).</param>
        void UpdateCamerasSettings(ImageResolution resolution, uint imageQuality);
    }
}
