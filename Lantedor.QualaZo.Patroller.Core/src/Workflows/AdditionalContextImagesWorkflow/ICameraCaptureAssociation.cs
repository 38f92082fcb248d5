using System;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Camera capture association will allow to extract the appropriate image according
    /// to the provided reference datetime (the range is defined by the workflow initiator).
    /// </summary>
    public interface ICameraCaptureAssociation : IDisposable
    {
        /// <summary>
        /// Gets the camera name.
        /// </summary>
        string CameraName { get; }

        /// <summary>
        /// Gets if the data is considered ready.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Gets the initial reference provided by the caller.
        /// </summary>
        DateTime When { get; }

        /// <summary>
        /// Event raised when data is available.
        /// </summary>
        event EventHandler Ready;
    }
}
