using System;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Interfaces;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Details of camera configuration.
    /// </summary>
    public interface ICameraCapture : IDisposable
    {
        /// <summary>
        /// Observable connection state of this capture source; subscribers are notified when it
        /// changes rather than having to poll.
        /// </summary>
        INotifiableProperty<bool> Connected { get; }

        /// <summary>
        /// Apply camera configuration.
        /// </summary>
        /// <param name="resolution">Camera resolution representative of output images.</param>
        /// <param name="imageQuality">Camera quality representative of output images</param>
        void ApplyConfiguration(ImageResolution resolution, uint imageQuality);

        /// <summary>
        /// Retrieve the image nearest to the provided reference DateTime.
        /// </summary>
        /// <param name="cameraName">Name of the camera related to camera captures required.</param>
        /// <param name="refDateTime">Reference datetime utc.</param>
        /// <returns>The closest image from the provided reference timestamp.</returns>
        RawImage GetClosestImage(string cameraName, DateTime refDateTime);

        /// <summary>
        /// Initialize a specific implementation of camera capture.
        /// </summary>
        void Initialize();
    }
}
