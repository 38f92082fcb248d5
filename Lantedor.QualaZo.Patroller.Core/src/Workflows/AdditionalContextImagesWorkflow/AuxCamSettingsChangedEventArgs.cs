using System;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Auxiliary cameras settings changed event arguments
    /// </summary>
    public class AuxCamSettingsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Resolution of the camera
        /// </summary>
        public string CameraResolution { get; }

        /// <summary>
        /// Resolution of the images
        /// </summary>
        public string ImageResolution { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cameraResolution">Resolution of the camera</param>
        /// <param name="imageResolution">Resolution of the images</param>
        public AuxCamSettingsChangedEventArgs(string cameraResolution, string imageResolution)
        {
            // Values are kept as given; CameraCapture expects the camera resolution as
            // "WIDTHxHEIGHT".
            CameraResolution = cameraResolution;
            ImageResolution = imageResolution;
        }
    }
}
