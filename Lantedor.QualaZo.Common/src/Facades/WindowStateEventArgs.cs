using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// The main window state changed.
    /// </summary>
    public sealed class WindowStateEventArgs : EventArgs
    {
        public WindowStateEventArgs(System.Windows.WindowState windowState)
        {
            WindowState = windowState;
        }

        public System.Windows.WindowState WindowState { get; private set; }
    }
}
