using System;
using System.Windows;

namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    /// <summary>
    /// Indicates a control that is capable of informing about its internal state (Normal, Over or Pressed).
    /// </summary>
    public interface IImageStateProvider
    {
        /// <summary>
        /// The current visual state: Normal, Over or Pressed.
        /// </summary>
        ImageState ImageState { get; }
        /// <summary>
        /// Raised with the new state whenever ImageState changes.
        /// </summary>
        event Action<ImageState> ImageStateChanged;
    }

    /// <summary>
    /// Action associated with an icon button
    /// </summary>
    public enum IconButtonAction
    {
        /// <summary>
        /// None is 0 so a default-valued field means there is no action.
        /// </summary>
        None = 0,
        Add,
        Delete,
        GoTo
    }

    /// <summary>
    /// Provides information about state of image for pressed (down), over (hovering) and normal state. 
    /// </summary>
    public enum ImageState
    {
        /// <summary>Normal state without pressing or hovering over</summary>
        Normal,
        /// <summary>Mouse hovering over the control</summary>
        Over,
        /// <summary>Left mouse button is pressed</summary>
        Pressed,
    }
}
