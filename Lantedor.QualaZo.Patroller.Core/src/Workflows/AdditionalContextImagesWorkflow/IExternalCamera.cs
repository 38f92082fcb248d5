using System;
using Lantedor.QualaZo.CurbSense.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Details and events of an external camera exposing a MJPEG stream running on an QualaZo device.
    /// </summary>
    public interface IExternalCamera : IDisposable
    {
        /// <summary>
        /// Raised every time an image is received on the MJPEG stream.
        /// </summary>
        event EventHandler<ImageReceivedEventArgs> ImageReceived;

        /// <summary>
        /// Raised every time the Postions Store param is received on the MJPEG stream.
        /// </summary>
        event EventHandler<AuxCamSettingsChangedEventArgs> SettingsChanged;

        /// <summary>
        /// Apply camera configuration.
        /// </summary>
        /// <param name="resolution">Camera resolution to send to AuxCam.</param>
        /// <param name="imageQualityPercent">Camera quality to send to AuxCam expressed in percent (0 to 120). More quality means bigger image.</param>
        void ApplyConfiguration(ImageResolution resolution, uint imageQualityPercent);

        /// <summary>
        /// Opt in MJPEG data reception.
        /// </summary>
        void StartReceivingStream();
    }
}
