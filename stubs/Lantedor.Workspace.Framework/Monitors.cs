// Stand-in for the maker's Lantedor.Workspace monitors: a monitor is one screen of the workspace,
// shown through one window. A host framework: the base keeps the workspace, id and window; the
// window base places itself on its screen. No theme or background is drawn.
using System;
using System.Windows;

namespace Lantedor.Workspace.Monitors
{
    public abstract class MonitorBase : IMonitor, IDisposable
    {
        public IWorkspace Workspace { get; private set; }

        public bool IsDefault { get; protected set; }

        public int UniqueId { get; protected set; }

        public Window Window { get; protected set; }

        public virtual void Initialize(IWorkspace workspace)
        {
            Workspace = workspace;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Window?.Close();
        }
    }

    /// <summary>The window of a monitor: it fills the screen it is given.</summary>
    public class MonitorWindowBase : Window
    {
        public IWorkspace Workspace { get; private set; }

        public MonitorBase Monitor { get; private set; }

        public virtual void Initialize(IWorkspace workspace)
        {
            Workspace = workspace;
            Title = (workspace as Workspace)?.ApplicationName ?? string.Empty;
        }

        public void ApplyMonitorConfiguration(MonitorBase monitor, System.Windows.Forms.Screen screen)
        {
            Monitor = monitor;
            var bounds = screen.WorkingArea;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = bounds.Left;
            Top = bounds.Top;
            Width = bounds.Width;
            Height = bounds.Height;
        }

        /// <summary>Handler of the window's StateChanged event, for derived windows to hook.</summary>
        protected virtual void OnStateChanged(object sender, EventArgs e)
        {
        }

        /// <summary>The themed background; the stand-in keeps the window's own background.</summary>
        public void ApplyBackgroundImage()
        {
        }
    }
}
