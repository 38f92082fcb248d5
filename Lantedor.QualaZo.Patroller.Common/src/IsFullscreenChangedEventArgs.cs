using System;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// EventArgs dedicated to the IsFullscreenChanged event.
    /// </summary>
    public sealed class IsFullscreenChangedEventArgs : EventArgs
    {
        /// <summary>
        /// True if the requested change regards the Patroller application window.
        /// </summary>
        public bool IsDefaultMonitor { get; private set; }

        /// <summary>
        /// True if the requested change is to put the current window in Fullscreen mode.
        /// </summary>
        public bool IsFullscreen { get; private set; }

        /// <summary>
        /// Constructs a new event args.
        /// </summary>
        /// <param name="isFullscreen"><see cref="IsFullscreen"/></param>
        /// <param name="isDefaultMonitor"><see cref="IsDefaultMonitor"/></param>
        public IsFullscreenChangedEventArgs(bool isFullscreen, bool isDefaultMonitor)
        {
            IsFullscreen = isFullscreen;
            IsDefaultMonitor = isDefaultMonitor;
        }
    }
}
