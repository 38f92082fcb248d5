#region Using Directives

using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

#endregion Using Directives

namespace Lantedor.QualaZo.Patroller.Core.UI.Presenters
{
    /// <summary>
    /// Represents eventhandler that indicates a change has occurred to the checked state of a camera.
    /// </summary>
    /// <param name="pCameraOrientation">Orientation of the cameras.</param>
    /// <param name="pEnabled">Enabled of the cameras.</param>
    public delegate void CameraSelectionChangedDelegate(CameraOrientationType pCameraOrientation, bool pEnabled);

    /// <summary>
    /// Represents eventhandler that indicates a change has occurred to the checked state of a camera.
    /// </summary>
    /// <param name="pCameraOrientation">Orientation of the cameras.</param>
    /// <param name="pEnabled">Enabled of the cameras.</param>
    public delegate void CameraSelectionNameChangedDelegate(string pCameraOrientation, bool pEnabled);
    #region ISelectCameraPresenter

    /// <summary>
    /// Interface for SelectCameraPresenter.
    /// </summary>
    public interface ISelectCameraPresenter
    {
        /// <summary>
        /// Gets a flag indicating if the presenter is on a check type.
        /// </summary>
        bool IsLeftCamera(Vehicle pVehicle);

        /// <summary>
        /// Gets a flag indicating if the presenter is on a check type.
        /// </summary>
        bool IsRightCamera(Vehicle pVehicle);

        /// <summary>
        /// Gets a flag indicating if the presenter is on a check type.
        /// </summary>
        bool IsTopCamera(Vehicle pVehicle);

        /// <summary>
        /// Gets a flag indicating if the presenter is back left camera.
        /// </summary>
        bool IsBackLeftCamera(Vehicle pVehicle);

        /// <summary>
        /// Gets a flag indicating if the presenter is back camera.
        /// </summary>
        bool IsBackCamera(Vehicle pVehicle);

        /// <summary>
        /// Gets a flag indicating if the presenter is back right camera.
        /// </summary>
        bool IsBackRightCamera(Vehicle pVehicle);

        /// <summary>
        /// Get the list of the camera orientations for selection.
        /// </summary>
        /// <param name="enabledCamerasOnly">Whether enabled cameras are requested.</param>
        List<CameraOrientationType> GetCameraOrientations(bool enabledCamerasOnly);

        /// <summary>
        /// Set all the camera checkboxes to unchecked.
        /// </summary>
        void ResetCameraOrientations();

        /// <summary>
        /// Set all the camera checkboxes to true.
        /// </summary>
        void SetCameraOrientations();

        /// <summary>
        /// Asynchronous counterpart of SetCameraOrientations with no arguments; it returns void, so
        /// callers cannot await completion or observe failures.
        /// </summary>
        void SetCameraOrientationsAsync();

        /// <summary>
        /// Set the camera checkbox with the camera orientation.
        /// </summary>
        /// <param name="pCameraOrientation">Camera orientation.</param>
        /// <param name="pEnabled">Is checked.</param>
        void SetCameraOrientation(CameraOrientationType pCameraOrientation, bool pEnabled);

        /// <summary>
        /// Asynchronous counterpart of SetCameraOrientation; it returns void, so the checkbox state
        /// may not be updated yet when the call returns.
        /// </summary>
        void SetCameraOrientationAsync(CameraOrientationType pCameraOrientation, bool pEnabled);

        /// <summary>
        /// Set the camera checkboxes with the camera orientations.
        /// </summary>
        /// <param name="cameras">Camera orientations.</param>
        /// <param name="enable">Is checked.</param>
        void SetCameraOrientations(List<CameraOrientationType> cameras, bool enable);
    }

    #endregion
}
