using System;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Tire imaging workflow interface
    /// </summary>
    public interface ITireImagingWorkflow : IDisposable
    {
        /// <summary>
        /// Raised when an image pair is ready for visualization from the tire imaging workflow.
        /// </summary>
        event EventHandler<TireImagesProcessedEventArgs> TireImagesProcessed;

        /// <summary>
        /// Raised when the odometry is updated.
        /// </summary>
        event EventHandler OdometryUpdated;

        /// <summary>
        /// Compute the odometry offset between cameras
        /// </summary>
        /// <param name="zoneName">The name of the zone where the cameras are strategically located. Value returned by PatrollerHits.ZoneName</param>
        /// <param name="currentOdometry">The odometry data of the Officers vehicle. Value returned by UnitState.Odometer</param>
        /// <returns>System Item 1 is the distance between tire and lpr camera, System Item 2 is the dual lane distance between tire camera</returns>
        Tuple<double, double> ComputeOdometry(string zoneName, double currentOdometry);

        /// <summary>
        /// Calculates the odometry on the given timestamp.
        /// </summary>
        /// <param name="timestamp">The timestamp to compute the odometry.</param>
        /// <returns></returns>
        double CalculateOdometry(DateTime timestamp);

        /// <summary>
        /// Gets the camera identifier from the PR source (camera) name.
        /// </summary>
        /// <param name="cameraName">The name of the camera.</param>
        /// <returns>The camera identifier otherwise Guid.Empty.</returns>
        Guid GetCameraId(string cameraName);
    }
}
