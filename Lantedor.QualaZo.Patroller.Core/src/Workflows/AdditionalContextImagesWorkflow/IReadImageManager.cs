using Lantedor.QualaZo.Common.Entities;
using System;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Interface for ReadImageManager.
    /// </summary>
    public interface IReadImageManager
    {
        /// <summary>
        /// Event raised when a ReadImageCollector is ready for export.
        /// </summary>
        event EventHandler<ReadImageCollector> ReadReady;

        /// <summary>
        /// Adds the read for image capture and reference.
        /// </summary>
        /// <param name="read">The read.</param>
        /// <param name="speed">The speed.</param>
        void AddRead(Vehicle read, double speed);

        /// <summary>
        /// Returns the camera configuration string for one orientation, as set through Initialize.
        /// </summary>
        string GetConfiguration(CameraOrientationType cameraOrientation);

        /// <summary>
        /// Takes one configuration string per corner position: front left, front right, rear left
        /// and rear right, in that order.
        /// </summary>
        void Initialize(string frontLeft, string frontRight, string rearLeft, string rearRight);
    }
}
