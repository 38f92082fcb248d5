#region Using Directives

using Lantedor.QualaZo.Common.Enumerations;

#endregion Using Directives

namespace Lantedor.QualaZo.Patroller.Core.UI.Presenters
{
    #region ISelectCameraView

    /// <summary>
    /// Specifies the source feature type that the feedback refers to.
    /// </summary>
    public enum SourceFeatureType
    {
        /// <summary>
        /// CameraSelection, ManualCapture and OvertimeSelection tell the view which feature opened
        /// it; the explicit values keep the numbering stable if members are reordered.
        /// </summary>
        CameraSelection = 0,
        ManualCapture = 1,
        OvertimeSelection = 2
    }

    /// <summary>
    /// Interface for SelectCameraView.
    /// </summary>
    public interface ISelectCameraView
    {
        /// <summary>
        /// Camera selection name changed.
        /// </summary>
        event CameraSelectionNameChangedDelegate CameraSelectionNameChanged;

        /// <summary>
        /// Gets the grid height.
        /// </summary>
        int GridHeight { get; }

        /// <summary>
        /// Gets the grid width.
        /// </summary>
        int GridWidth { get; }

        /// <summary>
        /// Shows the camera checkbox and initialize the name.
        /// </summary>
        /// <param name="cameraOrientation">Camera orientation.</param>
        /// <param name="plateReaderName">Name of the plate reader.</param>
        void ShowCameraCheckBox(CameraOrientationType cameraOrientation, string plateReaderName);

        /// <summary>
        /// Sets the checked state and the enabled state of one camera checkbox together, so a
        /// camera can be shown checked but locked, or unchecked and disabled.
        /// </summary>
        void CheckAndEnableCameraCheckBox(CameraOrientationType cameraOrientation, bool isChecked, bool enabled);

        /// <summary>
        /// Shows view.
        /// </summary>
        void Show(SourceFeatureType sourceFeature);

        /// <summary>
        /// Hides view.
        /// </summary>
        void Hide();
    }

    #endregion
}
