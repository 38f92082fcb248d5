/*
 * Themed window for one monitor. The constructor applies the current appearance before loading its
 * XAML and subscribes to state changes. Initialize then attaches the workspace, applies the
 * monitor and screen layout and sets the background image, in that order. Once the workspace is
 * initialized, the window shows the options pages of the modules, with a Save that writes them.
 */
using System.ComponentModel;
using System.Windows;
using Lantedor.Themes;
using Lantedor.Windows.Controls.Options;
using Lantedor.Windows.Data.Diagnostics;
using Lantedor.Workspace;
using Lantedor.Workspace.Monitors;

namespace Lantedor.QualaZo.PatrollerConfigTool.Monitors
{
    /// <summary>
    /// Interaction logic for MonitorWindow.xaml
    /// </summary>
    public sealed partial class MonitorWindow
    {
        public MonitorWindow()
        {
            AppearanceManager.SetCurrentAppearance(this);
            InitializeComponent();
            StateChanged += OnStateChanged;
        }

        public void Initialize(IWorkspace workspace, MonitorBase monitor, System.Windows.Forms.Screen screen)
        {
            Initialize(workspace);
            // The options pages of the modules, built once the workspace has loaded the options.
            workspace.Initialized += (sender, e) => LayoutRoot.Children.Add(new OptionsView(workspace.Options, string.Empty));
            ApplyMonitorConfiguration(monitor, screen);
            ApplyBackgroundImage();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Do not hide screen on close
        }
    }
}
