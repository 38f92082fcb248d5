// Stand-in for the maker's Lantedor.Workspace application class, the base of the WPF programs (030,
// 031). A host framework: on start-up it builds the command-line arguments, lets the program parse
// them, runs Initialize, which creates and initializes the workspace and shows the window of each
// monitor. No splash screen is drawn; the theme is not applied. A crash is written where the
// program's crash dumps go.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Lantedor.Configuration;
using Lantedor.Configuration.Settings.Sections;
using Lantedor.Themes;
using Lantedor.Windows.Data.Application;
using Lantedor.Windows.Data.CommandLine;

namespace Lantedor.Workspace
{
    public abstract class WorkspaceApplication : System.Windows.Application
    {
        /// <summary>The text the splash screen shows while loading.</summary>
        protected string m_loadingStatusText;

        private DefaultCommandLineArguments m_parameters;

        /// <summary>The workspace that CreateWorkspace built; null before Initialize.</summary>
        public Workspace Workspace { get; private set; }

        /// <summary>The command-line arguments, parsed by ParseCommandLineParameters.</summary>
        public DefaultCommandLineArguments Parameters => m_parameters;

        protected abstract ApplicationData ApplicationData { get; }

        protected abstract Theme ApplicationTheme { get; }

        protected virtual FlowDirection FlowDirection => FlowDirection.LeftToRight;

        protected abstract SplashScreenData SplashScreenData { get; }

        protected abstract IWorkspace CreateWorkspace();

        protected virtual DefaultCommandLineArguments CreateCommandLineArguments()
        {
            return new DefaultCommandLineArguments();
        }

        protected virtual void ParseCommandLineParameters()
        {
            m_parameters.Parse(Environment.GetCommandLineArgs().Skip(1));
        }

        /// <summary>Creates the workspace, initializes it and shows its monitors' windows.</summary>
        public virtual void Initialize()
        {
            Workspace = CreateWorkspace() as Workspace;
            if (Workspace == null)
                return;

            Workspace.Initialize();

            foreach (var monitor in Workspace.Monitors)
            {
                var window = (monitor as Monitors.MonitorBase)?.Window;
                if (window == null)
                    continue;

                window.FlowDirection = FlowDirection;
                if (MainWindow == null || (monitor as Monitors.MonitorBase).IsDefault)
                    MainWindow = window;
                window.Show();
            }
        }

        /// <summary>Writes the crashing exception where the program's crash dumps go (its
        /// ErrorHandlingSection's location): a folder of its own holding a .dmp of the exception's text.</summary>
        protected virtual void OnAppDomainUnhandledException(UnhandledExceptionEventArgs e)
        {
            try
            {
                var location = GlobalConfigurationManager.GetConfigurationSection<ErrorHandlingSection>("GeneralSettings").Location;
                if (string.IsNullOrEmpty(location))
                    return;

                var process = Process.GetCurrentProcess();
                var folder = Directory.CreateDirectory(Path.Combine(location, process.ProcessName + "." + process.Id));
                File.WriteAllText(Path.Combine(folder.FullName, process.ProcessName + ".dmp"), Convert.ToString(e.ExceptionObject));
            }
            catch (Exception)
            {
                // The program is ending; nothing more can be done.
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            AppDomain.CurrentDomain.UnhandledException += (sender, args) => OnAppDomainUnhandledException(args);

            m_parameters = CreateCommandLineArguments();
            ParseCommandLineParameters();
            Initialize();
        }
    }
}
