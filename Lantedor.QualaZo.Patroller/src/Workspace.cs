/*
 * Hosts the patrol application's main workspace: it builds the PatrollerBusinessLogic, subscribes
 * to its events, and starts its asynchronous initialization; when that finishes, it marks the
 * workspace ready and runs the configured login. Patroller events usually reach the UI thread
 * through Dispatcher.BeginInvoke, and Options shows modal message boxes or notifications there. A
 * Windows time-change handler compares the wall clock with Environment.TickCount and asks
 * Patroller to resynchronize its Sharp clock, prompting first when the jump is large. Exit
 * requests end in either a Windows power-off or a WPF Application.Shutdown after Dispose has
 * unsubscribed every Patroller handler. Initialize must run before any login, command or event
 * handling, because Patroller, MessageManager and the STS workflow are only set there.
 */
namespace Lantedor.QualaZo.Patroller
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;
    using global::QualaZo.Common.Utilities;
    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Common.Facades;
    using Lantedor.QualaZo.Cloud.Infrastructure;
    using Lantedor.QualaZo.Common.Configuration;
    using Lantedor.QualaZo.Common.Data;
    using Lantedor.QualaZo.Common.Enumerations;
    using Lantedor.QualaZo.Common.Infrastructure.Extensions;
    using Lantedor.QualaZo.Common.Managers;
    using Lantedor.QualaZo.Common.ServiceProvider;
    using Lantedor.QualaZo.Common.Win32;
    using Lantedor.QualaZo.Configuration;
    using Lantedor.QualaZo.Patroller.Common;
    using Lantedor.QualaZo.Patroller.Common.Commands;
    using Lantedor.QualaZo.Patroller.Common.Controls;
    using Lantedor.QualaZo.Patroller.Common.Identity;
    using Lantedor.QualaZo.Patroller.Common.Shortcut;
    using Lantedor.QualaZo.Patroller.Common.Tasks;
    using Lantedor.QualaZo.Patroller.Common.Theme;
    using Lantedor.QualaZo.Patroller.Controls.Taskbar;
    using Lantedor.QualaZo.Patroller.Core;
    using Lantedor.QualaZo.Patroller.Core.Devices;
    using Lantedor.QualaZo.Patroller.Module.Pages;
    using Lantedor.QualaZo.Patroller.Monitors;
    using Lantedor.QualaZo.Patroller.Pages;
    using Lantedor.QualaZo.Patroller.Pages.QuitPage;
    using Lantedor.QualaZo.Resource.Images;
    using Lantedor.QualaZo.Resource.Strings;
    using Lantedor.QualaZo.Resource.Strings.Configuration;
    using Lantedor.LicensePlateManagement.Common.Enumerations;
    using Lantedor.Utils.Audio;
    using Lantedor.Windows.Controls;
    using Lantedor.Mapping.Interface;
    using Lantedor.Reflection;
    using Lantedor.Windows.Controls.Options;
    using Lantedor.Workspace;
    using Lantedor.Workspace.Commands;
    using Lantedor.Workspace.Monitors;
    using Lantedor.Workspace.Options;
    using Lantedor.Workspace.Tasks;
    using Microsoft.Win32;
    using IWorkspace = Lantedor.QualaZo.Patroller.Common.Commands.IWorkspace;
    using ExitEventArgs = Lantedor.QualaZo.Patroller.Core.ExitEventArgs;
    using Application = System.Windows.Application;

    /// <summary>
    /// Represents the Patroller workspace containing the necessary monitors to fullfil the application specification.
    /// </summary>
    public sealed class Workspace : Lantedor.Workspace.Workspace, IPatrollerWorkspace, IWorkspace
    {
        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="IsMapAvailable"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMapAvailableProperty =
            DependencyProperty.Register(nameof(IsMapAvailable),
                                        typeof(bool),
                                        typeof(Workspace),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsMapFullscreen"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMapFullscreenProperty =
            DependencyProperty.Register(nameof(IsMapFullscreen),
                                        typeof(bool),
                                        typeof(Workspace),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="Mode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register(nameof(Mode),
                                        typeof(PatrollerMode),
                                        typeof(Workspace),
                                        new PropertyMetadata(PatrollerMode.Reads, OnPropertyModeChanged));

        /// <summary>
        /// Read-only key for IsReady, so only this class can set it; it stays false until
        /// OnPatrollerInitialized confirms that the database is connected and initialization has
        /// finished.
        /// </summary>
        private static readonly DependencyPropertyKey IsReadyPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(IsReady),
                                                typeof(bool),
                                                typeof(Workspace),
                                                new PropertyMetadata(false));

        #endregion Dependency Properties

        #region Fields

        /// <summary>
        /// Created with the instance but only usable after Initialize passes it this workspace and
        /// an STSClient; LoginToSTS calls it once a Patroller login succeeds and data sharing is
        /// on.
        /// </summary>
        private readonly STSLoginWorkflow m_stsLoginWorkflow = new STSLoginWorkflow();
        private readonly PluginsProvider m_pluginsProvider = new PluginsProvider();
        /// <summary>
        /// Set only through Attach; null is allowed, and InitializeModules and CleanupModules then
        /// skip custom modules.
        /// </summary>
        private IWorkspaceAdapter m_adapter;
        /// <summary>
        /// Wall-clock half of the time-change baseline; it is always updated together with
        /// m_lastUpdateTimeTick so both describe the same instant.
        /// </summary>
        private DateTime m_lastUpdateTime;
        /// <summary>
        /// TickCount half of the baseline; the tick counter is not moved by Windows clock changes,
        /// so comparing the two halves shows how far the clock was set.
        /// </summary>
        private int m_lastUpdateTimeTick;
        /// <summary>
        /// Volatile so the flag written in the background sync task is seen by the next TimeChanged
        /// event on another thread; while true, new time-change events are ignored.
        /// </summary>
        private volatile bool m_timeSyncing;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Workspace"/> class.
        /// </summary>
        public Workspace()
        {
            // Wraps this workspace in an SDK workspace object and exposes it through the settable
            // Wrapper property.
            Wrapper = new Sdk.Workspace.Workspace(this);
            // Seeds the time-change baseline at construction, so the first TimeChanged event
            // measures the clock offset from this moment.
            m_lastUpdateTime = DateTime.UtcNow;
            m_lastUpdateTimeTick = Environment.TickCount;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the <see cref="IWorkspaceAdapter"/> that can be used to dynamically extend Patroller's workspace.
        /// </summary>
        public IWorkspaceAdapter Adapter => m_adapter;

        /// <summary>
        /// Gets the <see cref="ApplicationSettings.ApplicationGuid"/>.
        /// </summary>
        public Guid ApplicationGuid
        {
            get
            {
                // Guid.Empty is the fallback when no configuration service is registered, so
                // callers never get an exception from this getter.
                var applicationGuid = Guid.Empty;
                // The service is looked up on every read and is not cached, so a service
                // registered later is picked up.
                var configurationService = QualazoServices.Get<IConfigurationService>();
                if (configurationService != null)
                {
                    applicationGuid = configurationService.ApplicationGuid;
                }

                return applicationGuid;
            }
        }

        /// <summary>
        /// Gets the Application's Name.
        /// </summary>
        public override string ApplicationName => Language.STE_LABEL_PATROLLER;

        /// <summary>
        /// Gets the Application's type.
        /// </summary>
        public ApplicationType ApplicationType => ApplicationType.Patroller;

        /// <summary>Gets a value indicating whether embedded mode is enabled.</summary>
        public bool IsEmbedded { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the IsMapAvailable property is true or false.
        /// </summary>
        public bool IsMapAvailable
        {
            get { return (bool)GetValue(IsMapAvailableProperty); }
            set { SetValue(IsMapAvailableProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the IsMapFullscreen property is true or false.
        /// </summary>
        public bool IsMapFullscreen
        {
            get { return (bool)GetValue(IsMapFullscreenProperty); }
            set { SetValue(IsMapFullscreenProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the workspace is ready.
        /// </summary>
        public bool IsReady
        {
            get { return (bool)GetValue(IsReadyPropertyKey.DependencyProperty); }
            private set { SetValue(IsReadyPropertyKey, value); }
        }

        /// <summary>
        /// Gets LocalApplicationData folder
        /// </summary>
        public override string LocalApplicationDataFolder => MachineApplicationDataFolder;

        /// <summary>
        /// Gets the message manager instance.
        /// </summary>
        public IMessageManager MessageManager { get; private set; }

        /// <summary>
        /// Gets the folder where the workspace can create local application data files, like temporary files that are local to the Machine.
        /// </summary>
        public override string MachineApplicationDataFolder
        {
            get
            {
                // Uses the Windows Forms executable path, so the machine data folder is the
                // directory that holds the running program and not a per-user profile folder.
                var currentExecutablePath = System.Windows.Forms.Application.ExecutablePath;
                return Path.GetDirectoryName(currentExecutablePath);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="PatrollerMode"/>.
        /// </summary>
        public PatrollerMode Mode
        {
            // Setting a new value goes through OnPropertyModeChanged, which raises ModeChanged.
            get { return (PatrollerMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// Gets the workspace patroller.
        /// </summary>
        public IPatroller Patroller { get; private set; }

        /// <summary>
        /// Gets the command manager that the default monitor registers.
        /// </summary>
        Common.Commands.ICommandManager IWorkspace.CommandManager => Services.Get<PatrollerCommandManager>();

        /// <summary>
        /// Gets a value that indicates if the workspace supports multiple screen.
        /// </summary>
        /// <remarks>
        /// Patroller requires only one screen and doesn't support multiple monitors because of the usage of a
        /// touch panel.
        /// </remarks>
        public override bool SupportsMultipleScreen => false;

        /// <summary>
        /// Gets <see cref="Wrapper"/>.
        /// </summary>
        public object Wrapper { get; set; }

        /// <summary>
        /// Threshold in milliseconds for the time-change handler; 0 turns the threshold off, so
        /// every change reaches the synchronization step. It is read from the Sharps configuration
        /// in Initialize.
        /// </summary>
        private int MinimumTimeChange { get; set; }
        #endregion Properties

        #region Events

        /// <summary>
        /// Is raise when the mode property changed its value.
        /// </summary>
        public event EventHandler ModeChanged;

        /// <summary>
        /// Occurs when the workspace initialization is finished.
        /// </summary>
        public event EventHandler<InitializedEventArgs> PostInitialized;

        #endregion Events

        #region Internal Methods

        /// <summary>
        /// Attachs the specified adapter.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public void Attach(IWorkspaceAdapter adapter)
        {
            // Must be called before initialization for custom modules to be loaded by
            // InitializeModules; a later call only affects CleanupModules.
            m_adapter = adapter;
        }

        /// <summary>
        /// Overrides <see cref="IWorkspace.EvaluateCommand"/>.
        /// </summary>
        public override void EvaluateCommand(IWorkspaceCommand command, EvaluateCommandEventArgs args)
        {
            // The options command is enabled purely by the context-menu setting, with no readiness
            // check.
            if (command.Id == WorkspaceCommands.DisplayOptions)
            {
                args.CanExecute = SettingsManager.SettingEnableContextMenu;
                args.Handled = true;
            }
            else if (command.Id == WorkspaceCommands.SuspendReads)
            {
                // Suspend/resume is disabled until the workspace is ready; the label and icon
                // below still reflect the current suspension state.
                args.CanExecute = IsReady;

                // The same command toggles, so its name and icon are overridden to show the action
                // a press would perform: Resume with a Play icon while suspended, Suspend with a
                // Pause icon otherwise.
                if (Patroller.IsSuspended)
                {
                    args.OverridenName = Language.STE_ACTION_RESUME_READS;
                    args.OverridenIcon = ImageProvider.GetImageSource(PatrollerImage.Play);
                }
                else
                {
                    args.OverridenName = Language.STE_ACTION_SUSPEND_READS;
                    args.OverridenIcon = ImageProvider.GetImageSource(PatrollerImage.Pause);
                }

                args.Handled = true;
            }

            // Commands not claimed above, and those left unhandled, fall through to the base
            // workspace.
            if (!args.Handled)
            {
                base.EvaluateCommand(command, args);
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <param name="args"><see cref="ICommandThunk.ExecuteCommand"/>.</param>
        public override void ExecuteCommand(IWorkspaceCommand command, ExecuteCommandEventArgs args)
        {
            if (command.Id == WorkspaceCommands.DisplayOptions)
            {
                // When the context-menu setting is off, Handled is not set here, so the base class
                // receives the options command.
                if (SettingsManager.SettingEnableContextMenu)
                {
                    // A string parameter names the options extension to preselect; any other
                    // parameter type opens the dialog with no preselection.
                    string parameter = args.Parameter as string;
                    if (parameter != null)
                        DisplayOptionsDialog(parameter);
                    else
                        DisplayOptionsDialog();
                    args.Handled = true;
                }
            }
            else if (command.Id == WorkspaceCommands.SuspendReads)
            {
                // Flips the current state; the returned task is not awaited, so Handled is set
                // before the change completes.
                Patroller.SetIsSuspendedAsync(!Patroller.IsSuspended);
                args.Handled = true;
            }

            if (!args.Handled)
            {
                base.ExecuteCommand(command, args);
            }
        }

        /// <summary>
        /// Method called internally to initialize modules.
        /// </summary>
        /// <param name="minProgress">Minimum possible progress.</param>
        /// <param name="maxProgress">Maximum possible progress.</param>
        protected override void InitializeModules(int minProgress, int maxProgress)
        {
            // Base modules load first; custom adapter modules load afterwards and are skipped
            // entirely in safe mode.
            base.InitializeModules(minProgress, maxProgress);

            if (m_adapter != null && !SafeMode)
            {
                // load modules
                m_adapter.LoadCustomModules();
            }
        }

        /// <summary>
        /// The module classes of type T in the assemblies that Patroller.Modules.xml, beside the
        /// program, names.
        /// </summary>
        public override IList<Type> GetPlugins<T>()
        {
            return m_pluginsProvider.EnumeratePlugins<T>("Patroller.Modules.xml");
        }

        /// <summary>
        /// Actions after Patroller has been initialized.
        /// </summary>
        /// <param name="initializationTask"></param>
        private void OnPatrollerInitialized(Task initializationTask)
        {
            // Download handlers are attached only after initialization; UnsubscribePatroller
            // removes them along with the others.
            Patroller.DownloadStarted += OnPatrollerDownloadStarted;
            Patroller.DownloadCompleted += OnPatrollerDownloadCompleted;
            // The continuation can run off the UI thread, and it runs whether InitializeAsync
            // succeeded or faulted, so the readiness check and the UI updates are marshalled with
            // a blocking Invoke.
            Dispatcher.Invoke(
                () =>
                {
                    try
                    {
                        // Both conditions are required: a connected database alone is not enough,
                        // and a Patroller that is not a PatrollerBusinessLogic counts as not
                        // initialized. If either fails, IsReady stays false and no login is
                        // attempted.
                        if (Patroller.IsDatabaseConnected && ((Patroller as PatrollerBusinessLogic)?.IsInitialized ?? false))
                        {
                            // Notify Patroller of its readiness
                            IsReady = Patroller.IsReady;

                            // Refresh task panel and login
                            RefreshTaskExtensions();
                            // Login runs only after the task panel is refreshed, on the UI thread,
                            // so the login pages it may open have a host.
                            Login();
                        }
                    }
                    catch (Exception exc)
                    {
                        // Any failure while becoming ready forces IsReady back to false, which
                        // disables Suspend Reads through EvaluateCommand.
                        IsReady = false;
                        EmoMessageBox.Show("Error initializing the application", exc.ToString(), "OK", EmoMessageBoxImage.Warning);
                    }
                });
        }

        /// <summary>
        /// log back again to STS an expired session
        /// </summary>
        private void OnPatrollerStsLoginExpired(object sender, EventArgs e)
        {
            // A null Patroller is treated like an exiting one, so no relogin is started during or
            // after teardown.
            if (!(Patroller?.IsExiting ?? true))
            {
                // The STS relogin runs on a background task so the event source is not blocked by
                // the login workflow.
                Task.Factory.StartNew(ExecuteStsLoginAfterExpiration);
            }
        }

        /// <summary>
        /// Executes the login of to STS after session expiration
        /// </summary>
        private void ExecuteStsLoginAfterExpiration()
        {
            // Checked again on the worker because the application may have begun exiting between
            // the event and this task starting.
            if (Patroller?.IsExiting ?? true)
            {
                return;
            }
            // Passes Success so that LoginToSTS is gated only by the data-sharing setting.
            LoginToSTS(PatrollerLoginResult.Successful);
        }

        /// <summary>
        /// Clean the UI if we're not already exiting.
        /// </summary>
        private void OnPatrollerLoggedOff(object sender, EventArgs e)
        {
            if (!Patroller.IsExiting)
            {
                // In normal mode a logoff immediately queues a new Login on the UI thread;
                // CurbSense mode instead routes to pages.
                if (!Patroller.IsCurbSenseMode)
                {
                    // Log in again
                    Dispatcher.BeginInvoke(new Action(Login));
                }
                else
                {
                    var pageService = Services.Get<IPageService>();
                    // Trace: with a page service showing any page other than the CurbSense logon
                    // or Quit, the Quit page is shown. With no service, both nullable comparisons
                    // are false, so the else branch logs in again. With the logon or Quit page
                    // already current, nothing happens.
                    if (!pageService?.CurrentPageId.Equals(TaskGuids.Patroller.CurbSenseLogOn) == true && !pageService?.CurrentPageId.Equals(TaskGuids.Patroller.Quit) == true)
                    {
                        pageService?.DisplayPage(TaskGuids.Patroller.Quit);
                    }
                    else if (pageService == null)
                    {
                        // Log in again
                        Dispatcher.BeginInvoke(new Action(Login));
                    }
                }
            }
        }

        /// <summary>
        /// Clean the UI if we're not already exiting.
        /// </summary>
        private void OnPatrollerLoggedOn(object sender, EventArgs e)
        {
            // Close the login page if open
            var pageService = Services.Get<IPageService>();
            if (pageService != null)
            {
                // Closes whichever page is current, which after a successful logon is expected to
                // be the login page.
                pageService.ClosePage();
            }
        }

        /// <summary>
        /// On system event time changed.
        /// Triggers the synchronization of local/GPS time, and its distribution to the workspace.
        /// </summary>
        private void OnSystemEventsTimeChanged(object sender, EventArgs e)
        {
            // Only one synchronization task runs at a time; a TimeChanged event arriving while one
            // is active is dropped, not queued.
            if (!m_timeSyncing)
            {
                m_timeSyncing = true;

                Task.Run(() =>
                {
                    try
                    {
                        // use the Environment.TickCount property to avoid measurements made on epoch changes i.e. DateTime.AddMilliseconds()
                        var systemTimeChangedInterval = TimeSpan.FromMilliseconds(Environment.TickCount - m_lastUpdateTimeTick);
                        // Trace: the baseline is taken at 10:00:00 and 30 s pass on the tick
                        // counter while the user moves the clock 2 minutes ahead, so the UTC
                        // interval is 150 s, the tick interval is 30 s and the offset is 120 s.
                        var systemUtcTimeChangedInterval = (DateTime.UtcNow - m_lastUpdateTime);
                        // Duration makes the offset absolute, so setting the clock backwards is
                        // measured the same way as setting it forwards.
                        var offset = (systemUtcTimeChangedInterval - systemTimeChangedInterval).Duration();

                        // too small a change to synchronize patroller
                        if (MinimumTimeChange != 0 && offset < TimeSpan.FromMilliseconds(MinimumTimeChange))
                        {
                            // Returning here leaves the baseline unchanged, so later small changes
                            // keep adding up against the same reference until one crosses the
                            // threshold.
                            MessageManager.PostInfo("Workspace", $"OnSystemEventsTimeChanged triggered, but the clock offset ({offset.TotalMilliseconds}ms) is below the MinimumTimeChange required ({MinimumTimeChange}ms). Sharp clock not synchronised.");
                            return;
                        }

                        // 1 minutes
                        if (offset > (TimeSpan.FromMinutes(1)))
                        {
                            // Offsets above one minute need confirmation through a modal box; only
                            // the first button synchronizes. With the 120 s example, the user is
                            // asked.
                            if (EmoMessageBox.Show(Language.STE_LABEL_WINDOWS_TIME_HAS_CHANGED, Language.STE_LABEL_SYNCHRONIZE_SHARPS_TIME, Language.STE_LABEL_SYNCHRONIZENOW, Language.STE_LABEL_CANCEL, EmoMessageBoxImage.Hand).Input == EmoMessageBoxInput.First)
                            {
                                Patroller.SynchronizeSharpClock();
                            }
                            else
                            {
                                // Cancelling also skips the baseline update, so the next time
                                // change is still measured against the old reference and prompts
                                // again if the offset remains over a minute.
                                return;
                            }
                        }
                        else
                        {
                            // Offsets of one minute or less, at or above the threshold, are
                            // synchronized without asking.
                            Patroller.SynchronizeSharpClock();
                        }

                        // The baseline is reset only after a synchronization, so offsets are
                        // always measured since the last synchronized state.
                        m_lastUpdateTime = DateTime.UtcNow;
                        m_lastUpdateTimeTick = Environment.TickCount;
                    }
                    catch (Exception exc)
                    {
                        // Exceptions are logged, not rethrown, because nothing awaits this task.
                        MessageManager.PostError("Workspace", "Exception in OnSystemEventsTimeChanged. Exception message: " + exc.Message, pException: exc);
                    }
                    finally
                    {
                        // Cleared in finally so an exception or early return never leaves
                        // synchronization permanently blocked.
                        m_timeSyncing = false;
                    }
                });
            }
        }

        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// Cleanup workspace modules
        /// </summary>
        protected override void CleanupModules()
        {
            // Custom modules are unloaded before the base cleanup, which is the reverse of the
            // loading order in InitializeModules.
            m_adapter?.UnloadCustomModules();
            base.CleanupModules();
        }

        /// <summary>
        /// Implementor should create its <see cref="Lantedor.Workspace.Monitors.IMonitor"/>.
        /// </summary>
        /// <param name="uniqueId">The unique screen ID (unique to the Workspace).</param>
        /// <param name="screen">The <see cref="System.Windows.Forms.Screen"/> on which to create the monitor.</param>
        /// <returns>The newly created <see cref="Lantedor.Workspace.Monitors.IMonitor"/>.</returns>
        protected override Lantedor.Workspace.Monitors.IMonitor CreateMonitor(int uniqueId, System.Windows.Forms.Screen screen)
        {
            var monitor = new Monitor();
            // The monitor is initialized with this workspace and screen before the base class
            // receives it.
            monitor.Initialize(this, uniqueId, screen);
            return monitor;
        }

        /// <summary>
        /// Implementor should create its root <see cref="ITaskExtension"/>.
        /// </summary>
        /// <returns>The root task extension.</returns>
        protected override ITaskExtension CreateRootTaskExtension()
        {
            return new RootTaskExtension();
        }

        /// <summary>
        /// Implementor should supply the name of the file where the workspace state will be serialized/deserialized to/from. <see cref="Path.GetInvalidFileNameChars"/> characters allowed.
        /// </summary>
        /// <returns>The full path to the file.</returns>
        protected override string GetPersistenceFile()
        {
            // The state file lives under Product.MachineApplicationData, not under
            // MachineApplicationDataFolder.
            return Path.Combine(Product.MachineApplicationData, SettingsFileName);
        }

        /// <summary>
        /// Initializes virtual keyboard.
        /// </summary>
        private static void InitializeVirtualKeyboard()
        {
            // The helper is initialized unconditionally; the enabled flag is applied only when the
            // current configuration is a UiConfigurationBase, otherwise the keyboard keeps its
            // default state.
            VirtualKeyboardHelper.Initialize();
            var configBase = ConfigurationBase.GetCurrentConfiguration() as UiConfigurationBase;
            if (configBase != null)
            {
                VirtualKeyboard.IsKeyboardEnabled = configBase.Presentation.EnableVirtualKeyboard;
            }
        }

        /// <summary>
        /// Initializes all user settings.
        /// </summary>
        private void InitializeUserSettings()
        {
            // The volume controller is created even when the settings extension is missing, but it
            // is configured only when the settings are present.
            var applicationVolumeController = new ApplicationVolumeController(false);
            // If the PatrollerUserSettings extension is absent, every startup preference keeps its
            // existing default.
            var patrollerUserSettings = Options["PatrollerUserSettings"];
            if (patrollerUserSettings != null)
            {
                // Stored values go through Convert so that the stored numeric type does not need
                // to match UInt32 or Double exactly; the boolean entries are cast directly.
                applicationVolumeController.Volume = Convert.ToUInt32(patrollerUserSettings["VolumeAtStartup"]);
                applicationVolumeController.IsMuted = (bool)patrollerUserSettings["VolumeMuted"];
                FontSize.Instance.Multiplier = Convert.ToDouble(patrollerUserSettings["TextSize"]);
                // The three autoselect flags are pushed to Patroller, so this method must run
                // after Patroller exists, which Initialize guarantees.
                Patroller.AutoselectEnabledPermit = (bool)patrollerUserSettings["AutoselectActivePermit"];
                Patroller.AutoselectEnabledOvertime = (bool)patrollerUserSettings["AutoselectActiveOvertime"];
                Patroller.AutoselectEnabledZone = (bool)patrollerUserSettings["AutoselectActiveZone"];
            }
        }

        /// <summary>
        /// Created on first use and kept for the workspace's lifetime so later requests reuse the
        /// same dialog; Dispose releases it.
        /// </summary>
        private OptionsDlg m_optionsDlg;

        /// <summary>
        /// Displays all options in the Options dialog.
        /// </summary>
        private void DisplayOptionsDialog()
        {
            // Empty string means no particular options extension is preselected.
            DisplayOptionsDialog(string.Empty);
        }

        private void DisplayOptionsDialog(string selectedOptionExtensionName)
        {
            // The preselected extension is applied only when the dialog is first created; later
            // calls with a different name reuse the existing dialog without changing its
            // selection.
            if (m_optionsDlg == null)
            {
                m_optionsDlg = new OptionsDlg();
                m_optionsDlg.Initialize(this, selectedOptionExtensionName);
            }

            // The owner is reassigned on every call so the dialog sits over the currently active
            // monitor's window.
            m_optionsDlg.Owner = ActiveMonitor.Window;
            // If the dialog is already showing, it is brought forward instead of being opened a
            // second time; otherwise ShowDialog blocks the caller until the dialog closes.
            if (m_optionsDlg.IsVisible)
                m_optionsDlg.Activate();
            else
                m_optionsDlg.ShowDialog();
        }

        #endregion Private Methods

        #region Overrides

        /// <summary>
        /// Initializes the workspace, the Patroller business logic and the system time monitoring.
        /// </summary>
        public override void Initialize()
        {
            // MessageManager must be set before Patroller is constructed, because the business
            // logic receives it and handlers such as the time-sync task post to it.
            MessageManager = Lantedor.QualaZo.Common.Diagnostics.MessageManager.This;
            Patroller = new PatrollerBusinessLogic(MessageManager, new HardwareModuleFactory());
            // Handlers are attached before InitializeAsync starts so that ErrorOnInitialization
            // and other events raised during initialization are not missed.
            SubscribePatroller();

            var initializationTask = Patroller.InitializeAsync();
            // Initialization continues in the background; readiness and login happen later in
            // OnPatrollerInitialized, so Initialize returns before Patroller is ready.
            initializationTask.ContinueWith(OnPatrollerInitialized);

            InitializeVirtualKeyboard();

            var patrollerConfiguration = ConfigurationBase.GetCurrentConfiguration() as PatrollerConfiguration;
            if (patrollerConfiguration != null)
            {
                // Without a PatrollerConfiguration, MinimumTimeChange stays 0 and every time
                // change proceeds to synchronization.
                MinimumTimeChange = patrollerConfiguration.Sharps.MinimumTimeChange;
            }

            // The handler is removed in Dispose only after base.Dispose, as noted there.
            SystemEvents.TimeChanged += OnSystemEventsTimeChanged;

            var stsClient = new STSClient(Logger.PlateLink);
            // The STS workflow is wired here, before any login path can call LoginToSTS.
            m_stsLoginWorkflow.Initialize(this, stsClient, true);

            base.Initialize();
            // Runs after base.Initialize and reads the PatrollerUserSettings options, so it
            // depends on the options being available at that point.
            InitializeUserSettings();
        }

        /// <summary>
        /// Disposes managed resources with <paramref name="disposing"/> true or unmanaged resources if <paramref name="disposing"/> is false.
        /// </summary>
        /// <param name="disposing">True to dispose managed objects.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached before Patroller is disposed so no event raised during its
                // disposal reaches a half-torn-down workspace.
                UnsubscribePatroller();
                m_optionsDlg?.Dispose();
                // Nulling the field keeps DisplayOptionsDialog from reusing a disposed dialog.
                m_optionsDlg = null;
                Patroller?.Dispose();
            }
            base.Dispose(disposing);

            //Unsubscribe after Base.Dispose() other wise shutdown event triggers after the system events are disposed.
            SystemEvents.TimeChanged -= OnSystemEventsTimeChanged;
        }
        #endregion Overrides

        #region Public Methods

        /// <summary>
        /// Login into Patroller.
        /// </summary>
        public void Login()
        {
            // A missing Patroller counts as exiting, so Login is a no-op before Initialize or
            // during shutdown.
            if (Patroller?.IsExiting ?? true)
            {
                return;
            }

            // CurbSense mode adds its own logon dialog in front of the regular database and STS
            // logon.
            if (Patroller.IsCurbSenseMode)
            {
                ExecuteCurbSenseLogOn();
            }
            else
            {
                ExecuteDatabaseAndStsLogOn();
            }
        }
        #endregion Public Methods

        #region Private Methods
        private void InitializePreferences()
        {
            // Defaults keep maps off when either options extension is missing.
            var isMapMode = false;
            var mappingType = MappingType.None;

            var optionsExtension = Options["PatrollerUserSettings"];
            if (optionsExtension != null)
            {
                isMapMode = (bool)optionsExtension["IsMapMode"];
                // Later changes to IsMapMode go to OnOptionIsMapModeChanged, so IsMapFullscreen
                // follows the option without rerunning this method.
                optionsExtension.RegisterPropertyChangedCallback("IsMapMode", OnOptionIsMapModeChanged);
            }

            var optionsPositioning = Options["PatrollerPositioning"];
            if (optionsPositioning != null)
            {
                mappingType = (MappingType)optionsPositioning?["MappingType"];
            }

            // Maps need both license support and a mapping type; for example, with SupportsMaps
            // true but MappingType None, IsMapAvailable is false and IsMapFullscreen is false even
            // if IsMapMode is set.
            IsMapAvailable = Patroller.SupportsMaps && mappingType != MappingType.None;
            IsMapFullscreen = IsMapAvailable && isMapMode;
            // Logs which branch was taken so the map state can be traced from the message log.
            MessageManager.PostInfo(nameof(Workspace), IsMapAvailable
                                                        ? "Application license allows usage of Maps."
                                                        : "Application license prohibits usage of Maps.");
        }

        private void OnExternalExitRequested(object sender, EventArgs e)
        {
            //On secondary instance of the application execution request the current instance to exit gracefully
            Dispatcher.Invoke(() =>
            {
                // The exit goes through the same ExitAction used elsewhere and runs only if that
                // action reports it can execute; the blocking Invoke keeps the request ordered
                // with other UI work.
                var exitLogic = new ExitAction(this);
                if (exitLogic.CanExecute())
                {
                    exitLogic.Execute();
                }
            });
        }

        private void OnPatrollerReadyToExit(object sender, EventArgs e)
        {
            // A shutdown exit powers off Windows, forcing it, and then ends the process at once;
            // the WPF shutdown below is skipped entirely.
            if (e is ExitEventArgs eventArgs && eventArgs.Shutdown)
            {
                WindowsController.ExitWindows(RestartOptions.PowerOff, true);
                Environment.Exit(0); // this exit will terminate any locking modal dialogs
                return;
            }

            // Without a WPF application there is nothing to shut down, so the request is ignored.
            if (Application.Current == null)
            {
                return;
            }

            Dispatcher dispatcher = Application.Current.Dispatcher;
            // Runs directly when already on the UI thread, as when called from the disk-full
            // message box; otherwise it is queued on the application dispatcher.
            if (dispatcher.CheckAccess())
            {
                ExecuteApplicationShutdown();
            }
            else
            {
                dispatcher.BeginInvoke(new Action(ExecuteApplicationShutdown));
            }
        }

        private void ExecuteApplicationShutdown()
        {
            // Dispose first, so Patroller handlers are removed and Patroller is disposed before
            // the application shuts down.
            Dispose();
            Application.Current.Shutdown();
        }

        private void OnWindowsLoginFailed(object sender, EventArgs eventArgs)
        {
            // A failed Windows-account login leads straight to a non-shutdown exit.
            Patroller.PrepareExit(false);
        }

        private void OnLoginSucceeded(object sender, EventArgs eventArgs)
        {
            // The STS login is moved off the calling thread, following the same pattern as the
            // expiration relogin.
            Task.Factory.StartNew(() => LoginToSTS(PatrollerLoginResult.Successful));
        }

        /// <summary>
        /// Method called when the value of the Mode property changes.
        /// </summary>
        private void OnModeChanged()
        {
            ModeChanged?.Invoke(this, EventArgs.Empty);
        }

        private static void OnPropertyModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The static property callback forwards to the instance only when the changed object
            // is a Workspace.
            if (d is Workspace workspace)
            {
                workspace.OnModeChanged();
            }
        }

        /// <summary>
        /// Overrides <see cref="IWorkspace.OnInitialized"/>.
        /// </summary>
        protected override void OnInitialized(InitializedEventArgs e)
        {
            // Options must be loaded before InitializePreferences and the shortcut configuration
            // read them.
            Options.Load();
            InitializePreferences();
            base.OnInitialized(e);
            IsEmbedded = SettingsManager.SettingsEmbeddedMode;
            // IsEmbedded and IsConnected are set before PostInitialized is raised, so subscribers
            // see their final values.
            IsConnected = true;

            // Load the keyboard shortcuts after the options are loaded.
            PatrollerShortcutCommands.LoadConfiguration();

            PostInitialized?.Invoke(this, e);
        }

        /// <summary>
        /// Invoked when the user changes certain parameters in the options page.
        /// This method may disable map mode if it is enabled.
        /// </summary>
        /// <param name="d">Object whose property changed.</param>
        /// <param name="e">Event data associated with the property changed event.</param>
        private void OnOptionIsMapModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only map fullscreen is recomputed; IsMapAvailable keeps its value from
            // InitializePreferences, and the mapping type is reread from the options at this
            // moment.
            var mappingType = (MappingType)Options["PatrollerPositioning"]["MappingType"];
            IsMapFullscreen =
                IsMapAvailable &&
                (bool)e.NewValue &&
                mappingType != MappingType.None;
        }

        #region Plates events

        /// <summary>
        /// Occurs when the database is full.
        /// </summary>
        /// <param name="e"></param>
        private void OnPatrollerDatabaseFull(object sender, DatabaseFullEventArgs e)
        {
            // The event may come from a background thread, so the message box is queued on the UI
            // dispatcher and does not block the sender.
            Action action = () =>
                            {
                                // The detail text uses the current and maximum sizes in MB, and
                                // the title uses the fill percentage.
                                var detailedMessage = string.Format(Language.STE_ERROR_DATABASE_FULL_INFO, e.SizeMb, e.MaxSizeMb);
                                EmoMessageBox.Show(string.Format(Language.STE_ERROR_DATABASE_FULL, e.ThresholdPercent), detailedMessage, Language.STE_LABEL_OK, EmoMessageBoxImage.Error);
                            };
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Display a message in case of low disk or offload disk space.
        /// <param name="e">The <see cref="Lantedor.QualaZo.Common.Data.DiskOccupancyEventArgs"/> instance containing the event data.</param>
        /// </summary>
        private void OnDatabaseDiskOccupancy(object sender, DiskOccupancyEventArgs e)
        {
            // The degraded-mode setting is multiplied by 1000 and then formatted and parsed
            // invariantly into a whole number; for example, a setting of 2 gives 2000, which is
            // shown as the minimum required space.
            long minDiskSpaceRequiredMb = long.Parse((SettingsManager.DiskSpaceForDegradedMode * 1000).ToString(CultureInfo.InvariantCulture));

            Action action = null;

            // The disk monitor's DatabaseSettings status picks the message: the warning level
            // gives the almost-full message with OK, and any other status gives the too-full
            // message with Close.
            if (DiskMonitorManager.GetDiskStatus(DiskStatusOption.DatabaseSettings) == DiskMonitorStatus.WarningLowSpace)
            {
                action = () =>
                         {
                             var result = EmoMessageBox.Show(string.Format(Language.STE_MESSAGE_ERROR_DISK_ALMOST_FULL, e.DriveName),
                                 string.Format(Language.STE_MESSAGE_ERROR_DATABASE_DISK_ALMOST_FULL_INFO, minDiskSpaceRequiredMb, e.AvailableMb),
                                 Language.STE_LABEL_OK,
                                 EmoMessageBoxImage.Error);
                             // The OK press is logged only when user-action logging is enabled; no
                             // other action follows it.
                             if (SettingsManager.SettingsLogUserActions && result.Input == EmoMessageBoxInput.First)
                                 MessageManager.PostInfo("User Action", $"Database disk usage warning 'Ok' button pressed.");
                         };
            }
            else
            {
                action = () =>
                         {
                             var result = EmoMessageBox.Show(string.Format(Language.STE_MESSAGE_ERROR_DISK_TOO_FULL, e.DriveName),
                                 string.Format(Language.STE_MESSAGE_ERROR_DATABASE_DISK_TOO_FULL_INFO, minDiskSpaceRequiredMb, e.AvailableMb),
                                 Language.STE_LABEL_CLOSE,
                                 EmoMessageBoxImage.Error);
                             // When Close is pressed, the press is logged if user-action logging
                             // is on, and the application exits through the non-shutdown path of
                             // OnPatrollerReadyToExit.
                             if (result.Input == EmoMessageBoxInput.First)
                             {
                                 if (SettingsManager.SettingsLogUserActions)
                                     MessageManager.PostInfo("User Action", $"Database disk too full warning 'Close' button pressed.");
                                 OnPatrollerReadyToExit(this, new ExitEventArgs(false));
                             }
                         };
            }

            // Only the chosen message is queued to the UI dispatcher; the status check above runs
            // on the caller's thread.
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Display a message in case of low offload disk space
        /// </summary>
        private void OnOffloadDiskOccupancy(object sender, DiskOccupancyEventArgs e)
        {
            // Unlike the database disk handler, the offload warning always uses the almost-full
            // message, and the minimum space is computed inside the queued action.
            Action action = () =>
            {
                // Same calculation as the database disk warning: the degraded-mode setting times
                // 1000, as a whole number.
                long minDiskSpaceRequiredMb = long.Parse((SettingsManager.DiskSpaceForDegradedMode * 1000).ToString(CultureInfo.InvariantCulture));
                var result = EmoMessageBox.Show(string.Format(Language.STE_MESSAGE_ERROR_DISK_ALMOST_FULL, e.DriveName),
                                                string.Format(Language.STE_MESSAGE_ERROR_OFFLOAD_DISK_ALMOST_FULL_INFO, minDiskSpaceRequiredMb, e.AvailableMb),
                                                Language.STE_LABEL_OK, EmoMessageBoxImage.Error);
                if (SettingsManager.SettingsLogUserActions && result.Input == EmoMessageBoxInput.First)
                    MessageManager.PostInfo("User Action", $"Offload disk usage warning 'Ok' button pressed.");
            };

            Dispatcher.BeginInvoke(action);
        }

        #endregion Plates events

        /// <summary>
        /// Notify user with a notification when all reads have been downloaded from the server.
        /// </summary>
        /// <param name="sender">Object sending the notification to display.</param>
        /// <param name="e">Event data containing the number of reads downloaded.</param>
        private void OnPatrollerDownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            Action action = () =>
                            {
                                // The notification service is looked up when the action runs; if
                                // none is registered, no notification is shown.
                                var servicenotification = Services.Get<ISlidingNotificationService>();
                                // The message is formatted with the number of reads that were
                                // downloaded.
                                servicenotification?.AddNotification(new NotificationPopup(string.Format(Language.STE_MESSAGE_X_READS_DOWNLOADED, e.ReadsCount), Severity.Information), true);
                            };
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Notify user with a notification when all reads being downloaded from the server.
        /// </summary>
        /// <param name="sender">Object sending the notification to display.</param>
        /// <param name="e">Event arguments.</param>
        private void OnPatrollerDownloadStarted(object sender, EventArgs e)
        {
            Action action = () =>
                            {
                                var servicenotification = Services.Get<ISlidingNotificationService>();
                                // Shown as an informational notification when a download begins;
                                // it is paired with the completion notification above.
                                servicenotification?.AddNotification(new NotificationPopup(Language.STE_MESSAGE_DOWNLOADING_READS, Severity.Information));
                            };
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Handles the error on Patroller's initialization event.
        /// </summary>
        /// <param name="sender">Object sending the notification to display.</param>
        /// <param name="e">Event arguments.</param>
        private void OnPatrollerErrorOnInitialization(object sender, PatrollerInitializationErrorEventArgs e)
        {
            Action action = () =>
                            {
                                // The main window handle is passed to each message box below so
                                // the boxes are tied to the application window even if the error
                                // arrives before the workspace is fully shown.
                                var process = Process.GetCurrentProcess();
                                var winHandle = process.MainWindowHandle;

                                // Prerequisite failures are reported with a specific message and
                                // exit only when the exception asks for it; every other error ends
                                // in an exit below.
                                if (e.Exception is SystemPrerequisitesException prerequisitesException)
                                {
                                    //If exception has prerequisites error, try to check why it failed to display
                                    //specific message
                                    string message = Language.STE_PREREQUISITESCHECK_UNKOWN_ERROR;

                                    switch (prerequisitesException.PrerequisitesError)
                                    {
                                        case SystemPrerequisitesError.InsufficientPrivileges:
                                            message = $"{Language.STE_PREREQUISITESCHECK_TIME_RIGHTS_ERROR}\n{Language.STE_CHANGE_TIME_RIGHTS_STEPS}";
                                            break;

                                        case SystemPrerequisitesError.SetTimeFailed:
                                            message = Language.STE_PREREQUISITESCHECK_TIME_RIGHTS_UNKONW_ERROR;
                                            break;

                                        case SystemPrerequisitesError.CheckConfiguration:
                                            message = Language.STE_PREREQUISITESCHECK_CHECK_SETTINGS_ERROR;
                                            break;
                                    }

                                    //Message
                                    string title = Language.STE_TITLE_MISSING_PREREQUISITES;

                                    // The single button reads Exit when the application will close
                                    // and OK otherwise, so the label matches what follows.
                                    string mainActionLabel = (prerequisitesException.CloseApplication ? Language.STE_LABEL_EXIT : Language.STE_LABEL_OK);

                                    EmoMessageBox.Show(title,
                                                       message,
                                                       mainActionLabel,
                                                       string.Empty,
                                                       string.Empty,
                                                       string.Empty,
                                                       EmoMessageBoxImage.Error,
                                                       EmoMessageBoxInput.First,
                                                       TimeSpan.Zero,
                                                       null,
                                                       winHandle);

                                    // Patroller is disposed before Application.Shutdown, without
                                    // the PrepareExit call used in the other branches.
                                    if (prerequisitesException.CloseApplication)
                                    {
                                        Patroller.Dispose();
                                        Application.Current.Shutdown();
                                    }
                                }
                                else
                                {
                                    // Database connection failures are handled first, except when
                                    // the cause is a full disk, which falls through to the checks
                                    // below.
                                    if (!Patroller.IsDatabaseConnected && !e.Exception.IsDiskFull())
                                    {
                                        var messageBody = Language.STE_ERROR_SERVEROFFLINE_DBCORRUPTED;
                                        var quitAction = Language.STE_ACTION_DROP_DATBASE_EXIT;
                                        // The database states are checked in sequence: a version
                                        // conflict replaces only the text, while offline and
                                        // security errors also clear the second button's label so
                                        // no drop-and-exit action is labelled.
                                        if (Patroller.DatabaseException != null)
                                        {
                                            if (Patroller.DatabaseException.DatabaseState == QualaZo.Common.Data.DatabaseState.IncompatibleVersion)
                                            {
                                                messageBody = Language.STE_ERROR_DATABASE_INCOMPATIBLE;
                                            }

                                            if (Patroller.DatabaseException.DatabaseState == QualaZo.Common.Data.DatabaseState.Offline)
                                            {
                                                messageBody = Language.STE_ERROR_SERVEROFFLINE;
                                                quitAction = string.Empty;
                                            }

                                            if (Patroller.DatabaseException.DatabaseState == QualaZo.Common.Data.DatabaseState.LoginFailed)
                                            {
                                                messageBody = Language.STE_ERROR_SECURITY;
                                                quitAction = string.Empty;
                                            }
                                        }

                                        var result = EmoMessageBox.Show(Language.STE_ERROR_CONNECTING_DATABASE,
                                                                        messageBody,
                                                                        Language.STE_LABEL_EXIT,
                                                                        quitAction,
                                                                        string.Empty,
                                                                        string.Empty,
                                                                        EmoMessageBoxImage.Error, EmoMessageBoxInput.Second, TimeSpan.Zero, null, winHandle);
                                        // Only the second button schedules a database drop; in
                                        // every case the method continues to exit, and a failed
                                        // scheduling only adds an error box.
                                        if (result.Input == EmoMessageBoxInput.Second)
                                        {
                                            MessageManager.PostInfo("Initialization", "Dropping database and exiting...");
                                            if (!Patroller.ScheduleDatabaseDrop())
                                            {
                                                EmoMessageBox.Show(Language.STE_ACTION_DROP_DATBASE_EXIT, Language.STE_ERROR_DROPPING_DATABASE,
                                                                   Language.STE_BUTTON_OK, string.Empty, string.Empty, string.Empty,
                                                                   EmoMessageBoxImage.Error, EmoMessageBoxInput.First, TimeSpan.Zero, null, winHandle);
                                            }
                                        }

                                        // PrepareExit(false) is called before Dispose in each exit
                                        // branch.
                                        Patroller.PrepareExit(false);
                                        Patroller.Dispose();

                                        return;
                                    }

                                    // With no camera connections configured, the user is told so
                                    // and the application exits.
                                    if (SettingsManager.SettingConnections.Length == 0)
                                    {
                                        var result = EmoMessageBox.Show(Language.STE_TITLE_ERROR_NO_LPR_CAMERA, Language.STE_MESSAGE_ERROR_NO_LPR_CAMERA,
                                            Language.STE_LABEL_EXIT, string.Empty, string.Empty, string.Empty,
                                            EmoMessageBoxImage.Error, EmoMessageBoxInput.First, TimeSpan.Zero, null, winHandle);

                                        Patroller.PrepareExit(false);
                                        Patroller.Dispose();
                                        return;
                                    }

                                    // Any remaining initialization error is shown as the raw
                                    // exception, followed by the same non-shutdown exit.
                                    EmoMessageBox.ShowException(e.Exception);
                                    Patroller.PrepareExit(false);
                                    Patroller.Dispose();
                                }
                            };

            // The whole handler runs later on the UI dispatcher, so the raising thread never waits
            // for these modal boxes.
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Attached in Initialize before InitializeAsync; each handler here has a matching removal
        /// in UnsubscribePatroller.
        /// </summary>
        private void SubscribePatroller()
        {
            Patroller.ExternalExitRequested += OnExternalExitRequested;
            Patroller.ExitReady += OnPatrollerReadyToExit;
            Patroller.ErrorOnInitialization += OnPatrollerErrorOnInitialization;
            Patroller.DatabaseFull += OnPatrollerDatabaseFull;
            Patroller.DatabaseDiskOccupancy += OnDatabaseDiskOccupancy;
            Patroller.OffloadDiskOccupancy += OnOffloadDiskOccupancy;
            Patroller.LoggedOn += OnPatrollerLoggedOn;
            Patroller.LoggedOff += OnPatrollerLoggedOff;
            Patroller.STSLoginExpired += OnPatrollerStsLoginExpired;
        }

        /// <summary>
        /// Also removes the download handlers that OnPatrollerInitialized attaches, so Dispose
        /// leaves no handler behind whichever path subscribed it.
        /// </summary>
        private void UnsubscribePatroller()
        {
            Patroller.STSLoginExpired -= OnPatrollerStsLoginExpired;
            Patroller.ExternalExitRequested -= OnExternalExitRequested;
            Patroller.ErrorOnInitialization -= OnPatrollerErrorOnInitialization;
            Patroller.DatabaseFull -= OnPatrollerDatabaseFull;
            Patroller.DatabaseDiskOccupancy -= OnDatabaseDiskOccupancy;
            Patroller.OffloadDiskOccupancy -= OnOffloadDiskOccupancy;
            Patroller.LoggedOn -= OnPatrollerLoggedOn;
            Patroller.LoggedOff -= OnPatrollerLoggedOff;
            Patroller.ExitReady -= OnPatrollerReadyToExit;

            Patroller.DownloadStarted -= OnPatrollerDownloadStarted;
            Patroller.DownloadCompleted -= OnPatrollerDownloadCompleted;
        }

        private void ExecuteDatabaseAndStsLogOn()
        {
            // The login type comes from the PatrollerGeneral options, so Options must already be
            // loaded; a value that matches no case does nothing.
            var loginType = (LoginType)Options["PatrollerGeneral"]["LoginType"];
            switch (loginType)
            {
                case LoginType.NoLogin:
                // CurbSense reports CloudLogin: its user has logged on in the CurbSense logon
                // page, and the database login is the no-login one (the setting stores NoLogin).
                case LoginType.CloudLogin:
                    {
                        // Blank login signs in as DEFAULT with an empty password, and STS is
                        // attempted only if that result is Success.
                        var loginResult = Patroller.Login("DEFAULT", string.Empty);
                        LoginToSTS(loginResult);
                        break;
                    }
                case LoginType.WindowsLogin:
                    {
                        // The Windows-account path needs the login page; with no page service or
                        // page the method throws, since no other login route exists here.
                        var loginPage = Services.Get<IPageService>()?.DisplayPage(TaskGuids.Patroller.Login) as LoginPage;
                        if (loginPage != null)
                        {
                            // The handlers are attached before Login is called so a result raised
                            // synchronously is not missed: failure prepares an exit, success
                            // continues to STS.
                            loginPage.LoginFailed += OnWindowsLoginFailed;
                            loginPage.LoginSucceeded += OnLoginSucceeded;

                            // Logs in with the current Windows user name and an empty password.
                            loginPage.Login(Environment.UserName, string.Empty);
                        }
                        else
                        {
                            throw new InvalidOperationException("Could not find the login page service.");
                        }

                        break;
                    }
                case LoginType.SecureLoginNameAndPassword:
                case LoginType.SecureLoginName:
                    {
                        PatrollerDefaultCommandLineArguments defaultArgs = App.Current.CommandLineArguments;

                        // With AutoConnect, the command-line credentials are used directly;
                        // otherwise the login page is shown and STS follows only from its
                        // LoginSucceeded event.
                        if (defaultArgs.AutoConnect)
                        {
                            PatrollerLoginResult loginResult = Patroller.Login(defaultArgs.Username, defaultArgs.Password);
                            LoginToSTS(loginResult);
                        }
                        else
                        {
                            var loginPage = Services.Get<IPageService>()?.DisplayPage(TaskGuids.Patroller.Login) as LoginPage;
                            if (loginPage != null)
                            {
                                loginPage.LoginSucceeded += OnLoginSucceeded;
                            }
                        }
                        break;
                    }
            }
        }

        private void ExecuteCurbSenseLogOn()
        {
            var pageService = Services.Get<IPageService>();
            // Runs only when a page service exists and the CurbSense logon page is not already
            // current; with no service, the comparison is false and nothing happens.
            if (pageService?.CurrentPageId.Equals(TaskGuids.Patroller.CurbSenseLogOn)  == false)
            { 
                // The view and its page model are disposed as soon as the modal dialog closes.
                using (var curbSenseLogOnPageView = new CurbSenseLogOnPageView())
                using (var curbSenseLogOnPageViewModel = new CurbSenseLogOnPage(curbSenseLogOnPageView))
                {
                    curbSenseLogOnPageView.Initialize(curbSenseLogOnPageViewModel, this);
                    bool? logonResult = curbSenseLogOnPageView.ShowDialog();

                    // Only an explicit true continues to the regular logon and then the city
                    // selection page; false or null sends the user to the Quit page.
                    if (logonResult != null && (bool)logonResult)
                    {
                        ExecuteDatabaseAndStsLogOn();
                        pageService?.DisplayPage(TaskGuids.Patroller.CurbSenseCitySelection);
                    }
                    else
                    {
                        pageService?.DisplayPage(TaskGuids.Patroller.Quit);
                    }
                }
            }
        }

        /// <summary>
        /// Logs into STS handling the different possible cases.
        /// </summary>
        /// <param name="result">Whether the login was a success or not</param>
        private void LoginToSTS(PatrollerLoginResult result)
        {
            // STS login is attempted only after a successful Patroller login.
            if (result != PatrollerLoginResult.Successful)
            {
                return;
            }

            // When data sharing is off, no STS login is made at all.
            if (SettingsManager.SettingIsUseDataSharing)
            {
                m_stsLoginWorkflow.Login();
            }
        }

        #endregion Private Methods
    }
}
